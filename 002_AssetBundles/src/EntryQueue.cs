/*
 * Holds postponed story notifications in a shared static list and releases them in grouped
 * batches. PostponeStoryNotification turns a NotificationTask into a DataRecord and appends it to
 * Entries. DrainStoryNotifications later walks that list, using IsEnabled to mark records already
 * taken, and returns the chosen records in release order before emptying the list. Both methods
 * log and swallow any exception.
 */
using System;
using System.Collections.Generic;

public class EntryQueue {
    /// <summary>
    /// Both methods read and change this list, and no lock guards it.
    /// </summary>
    public static List<DataRecord> Entries = new List<DataRecord>();

    public static List<DataRecord> DrainStoryNotifications() {
        List<DataRecord> result = new List<DataRecord>();
        try {
            if (Entries.Count == 0) {
                return result;
            }
            bool got = false;
            int i = 0;
            while (!got) {
                got = true;
                // -2 means no pending record gave a group. -1 means the first pending record has
                // an empty category. A value of 0 or more is the number parsed from the first
                // parseable pending category, not a maximum over the list.
                int maxPriorityFound = -2;
                for (int j = 0; j < Entries.Count; j++) {
                    if (maxPriorityFound == -2 && !Entries[j].IsEnabled) {
                        if (Entries[j].Category.Length == 0) {
                            maxPriorityFound = -1;
                            break;
                        }
                        try {
                            // If parsing fails, the scan moves on to the next pending record, so a
                            // record whose category never parses never sets the group number.
                            maxPriorityFound = int.Parse(AppUtilities.KeepDigitsOnly(Entries[j].Category));
                            break;
                        } catch (Exception ex) {
                            AppUtilities.LogExceptionWithPrefix(ex);
                        }
                    }
                }
                // The loop ends once no pending record gives a group. Records that never parse
                // stay pending and are dropped by the Clear below.
                if (maxPriorityFound == -2)
                    break;
                DataRecord maxPriorityItem = null;
                for (int j = 0; j < Entries.Count; j++) {
                    // In the empty-category group, every pending record with an empty category is
                    // released at once and added to the result.
                    if (maxPriorityFound == -1 && !Entries[j].IsEnabled && Entries[j].Category.Length == 0) {
                        Entries[j].IsEnabled = true;
                        result.Add(Entries[j]);
                        got = false;
                        AppUtilities.IgnoreMessageA("StoryNotificationsManager.PopNotifications(generic): " + Entries[j].Name + ", " + Entries[j].Description + ", " + Entries[j].Count.ToString() + ", " + Entries[j].Category);
                    } else if (maxPriorityFound >= 0 && !Entries[j].IsEnabled && Entries[j].Category.Length > 0) {
                        int p = -1;
                        try {
                            p = int.Parse(AppUtilities.KeepDigitsOnly(Entries[j].Category));
                        } catch (Exception ex) {
                            AppUtilities.LogExceptionWithPrefix(ex);
                        }
                        // Every pending record with the same number is marked taken, but only one
                        // is returned. Example: categories a2 and b2 both parse to 2, so both are
                        // marked, and only the ResolveEntryOrder winner is added.
                        if (p == maxPriorityFound && p >= 0) {
                            if (maxPriorityItem == null)
                                maxPriorityItem = Entries[j];
                            if (maxPriorityItem != null) {
                                // On the first match the candidate is compared with itself. Any
                                // result of zero or more makes the later record the new candidate.
                                int r = Account.Current.ResolveEntryOrder(Entries[j].Category, maxPriorityItem.Category);
                                if (r >= 0) {
                                    AppUtilities.IgnoreMessageA("StoryNotificationsManager.PopNotifications(topli): top match percent is higher (" + r.ToString() + ") for " + Entries[j].Category + " than for " + maxPriorityItem.Category);
                                    maxPriorityItem = Entries[j];
                                }
                            }
                            Entries[j].IsEnabled = true;
                        }
                    }
                }
                if (maxPriorityFound >= 0 && maxPriorityItem != null) {
                    result.Add(maxPriorityItem);
                    AppUtilities.IgnoreMessageA("StoryNotificationsManager.PopNotifications(topli): " + maxPriorityItem.Name + ", " + maxPriorityItem.Description + ", " + maxPriorityItem.Count.ToString() + ", " + maxPriorityItem.Category);
                    got = false;
                }
                i++;
                // The loop stops after 1001 passes and logs that the limit was reached.
                if (i > 1000) {
                    AppUtilities.IgnoreMessageA("StoryNotificationsManager.PopNotifications(): safeIterationsCounter > 1000 reached, force break!");
                    break;
                }
            }
            // All entries are cleared here, taken or not. If an exception escapes earlier, the
            // list is left unchanged and the partial result is returned.
            Entries.Clear();
        } catch (Exception ex) {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
        return result;
    }
    /// <summary>
    /// A null or empty title, body or category is stored as an empty string, so the drain's Length
    /// checks never meet a null. Delay is stored in Count.
    /// </summary>
    public static void PostponeStoryNotification(NotificationTask notification) {
        try {
            DataRecord item = new DataRecord();
            item.Name = notification.GetTitleInSelectedLanguage();
            if (item.Name == null || item.Name.Length == 0) {
                item.Name = "";
            }
            item.Description = notification.GetBodyInSelectedLanguageAlt();
            if (item.Description == null || item.Description.Length == 0) {
                item.Description = "";
            }
            item.Count = notification.Delay;
            item.Category = notification.LiSprite;
            if (item.Category == null || item.Category.Length == 0) {
                item.Category = "";
            }
            AppUtilities.IgnoreMessageA("StoryNotificationsManager.PostponeNotification(): " + item.Name + ", " + item.Description + ", " + item.Count.ToString() + ", " + item.Category);
            Entries.Add(item);
        } catch (Exception ex) {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
    }
}
