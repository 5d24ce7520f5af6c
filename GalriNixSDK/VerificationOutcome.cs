namespace GalriNixSDK
{

    /// <summary>
    /// Holds three independent flags: valid, skipped and pending. The constructor accepts any
    /// combination without checking, so all three can be true at once. The setters are private and
    /// only the constructor calls them, so an instance never changes after creation. Equals is not
    /// overridden, so two outcomes with the same flags still compare unequal; compare the flags
    /// instead.
    /// </summary>
    public class VerificationOutcome
    {

        private bool isValid;

        private bool isSkipped;

        private bool isPending;

        /// <summary>
        /// Factories taking two flags fix valid to true and pass skipped and pending through
        /// unchanged. For example, CreateValidated(true, false) yields valid true, skipped true,
        /// pending false.
        /// </summary>
        public static VerificationOutcome CreateValidated(bool isSkipped, bool isPending)
        {
            return new VerificationOutcome(true, isSkipped, isPending);
        }
        /// <summary>
        /// Every Read, Inspect, Query, Peek, Test, Check, Scan, Observe, Examine, Review, Probe,
        /// Verify and Fetch accessor returns its backing field directly. Each one therefore always
        /// agrees with the matching property.
        /// </summary>
        public bool ReadPending()
        {
            return isPending;
        }
        public bool ReadValid()
        {
            return isValid;
        }
        public bool InspectPending()
        {
            return isPending;
        }
        /// <summary>
        /// CreateAwaiting, CreateQueued, CreateParked, CreateDeferred and CreateHeld give this same
        /// state: only pending is true.
        /// </summary>
        public static VerificationOutcome CreatePending()
        {
            return new VerificationOutcome(false, false, true);
        }
        /// <summary>
        /// Produces the same flags as CreateRejected(false, false), so a caller cannot tell an
        /// empty outcome from a rejected one by its flags.
        /// </summary>
        public static VerificationOutcome CreateEmpty()
        {
            return new VerificationOutcome(false, false, false);
        }
        public bool ReadSkipped()
        {
            return isSkipped;
        }
        public bool QueryPending()
        {
            return isPending;
        }
        public bool PeekPending()
        {
            return isPending;
        }
        public static VerificationOutcome CreateVerified(bool isSkipped, bool isPending)
        {
            return new VerificationOutcome(true, isSkipped, isPending);
        }
        public static VerificationOutcome CreateAwaiting()
        {
            return new VerificationOutcome(false, false, true);
        }
        public bool InspectValid()
        {
            return isValid;
        }
        public bool InspectSkipped()
        {
            return isSkipped;
        }
        public static VerificationOutcome CreateConfirmed(bool isSkipped, bool isPending)
        {
            return new VerificationOutcome(true, isSkipped, isPending);
        }
        public bool QueryValid()
        {
            return isValid;
        }
        /// <summary>
        /// Skipped and pending are both true here, and valid is false. CreateSkippedHeld gives the
        /// same flags.
        /// </summary>
        public static VerificationOutcome CreateSkippedPending()
        {
            return new VerificationOutcome(false, true, true);
        }
        public bool QuerySkipped()
        {
            return isSkipped;
        }
        public bool PeekSkipped()
        {
            return isSkipped;
        }
        public bool PeekValid()
        {
            return isValid;
        }
        public bool TestSkipped()
        {
            return isSkipped;
        }
        public bool TestValid()
        {
            return isValid;
        }
        public static VerificationOutcome CreateQueued()
        {
            return new VerificationOutcome(false, false, true);
        }
        /// <summary>
        /// Only skipped is true. CreateSkippedOnly gives the same flags.
        /// </summary>
        public static VerificationOutcome CreateSkipped()
        {
            return new VerificationOutcome(false, true, false);
        }
        /// <summary>
        /// The private setter only writes the backing field. Code outside this class can read the
        /// flag but never set it.
        /// </summary>
        public bool IsSkipped
        {
            get
            {
                return isSkipped;
            }
            private set
            {
                isSkipped = value;
            }
        }
        public static VerificationOutcome CreateAccepted(bool isSkipped, bool isPending)
        {
            return new VerificationOutcome(true, isSkipped, isPending);
        }
        public bool IsValid
        {
            get
            {
                return isValid;
            }
            private set
            {
                isValid = value;
            }
        }
        /// <summary>
        /// Factories taking two flags with this shape fix valid to false and pass the other two
        /// through. For example, CreateRejected(false, true) has the same flags as CreatePending().
        /// </summary>
        public static VerificationOutcome CreateRejected(bool isSkipped, bool isPending)
        {
            return new VerificationOutcome(false, isSkipped, isPending);
        }
        public static VerificationOutcome CreateDenied(bool isSkipped, bool isPending)
        {
            return new VerificationOutcome(false, isSkipped, isPending);
        }
        public bool CheckSkipped()
        {
            return isSkipped;
        }
        public bool ObserveValid()
        {
            return isValid;
        }
        public static VerificationOutcome CreateApproved(bool isSkipped, bool isPending)
        {
            return new VerificationOutcome(true, isSkipped, isPending);
        }
        public static VerificationOutcome CreateBlocked(bool isSkipped, bool isPending)
        {
            return new VerificationOutcome(false, isSkipped, isPending);
        }
        public bool CheckValid()
        {
            return isValid;
        }
        public static VerificationOutcome CreateRefused(bool isSkipped, bool isPending)
        {
            return new VerificationOutcome(false, isSkipped, isPending);
        }
        public bool ScanSkipped()
        {
            return isSkipped;
        }
        public bool ScanValid()
        {
            return isValid;
        }
        public bool ObserveSkipped()
        {
            return isSkipped;
        }
        public bool ExamineSkipped()
        {
            return isSkipped;
        }
        public static VerificationOutcome CreateBarred(bool isSkipped, bool isPending)
        {
            return new VerificationOutcome(false, isSkipped, isPending);
        }
        public bool ReviewSkipped()
        {
            return isSkipped;
        }
        public static VerificationOutcome CreateSkippedHeld()
        {
            return new VerificationOutcome(false, true, true);
        }
        public bool FetchSkipped()
        {
            return isSkipped;
        }
        public static VerificationOutcome CreateCleared(bool isSkipped, bool isPending)
        {
            return new VerificationOutcome(true, isSkipped, isPending);
        }
        public static VerificationOutcome CreateExcluded(bool isSkipped, bool isPending)
        {
            return new VerificationOutcome(false, isSkipped, isPending);
        }
        public static VerificationOutcome CreatePassed(bool isSkipped, bool isPending)
        {
            return new VerificationOutcome(true, isSkipped, isPending);
        }
        public static VerificationOutcome CreateOk(bool isSkipped, bool isPending)
        {
            return new VerificationOutcome(true, isSkipped, isPending);
        }
        public static VerificationOutcome CreateSucceeded(bool isSkipped, bool isPending)
        {
            return new VerificationOutcome(true, isSkipped, isPending);
        }
        public static VerificationOutcome CreateWithdrawn(bool isSkipped, bool isPending)
        {
            return new VerificationOutcome(false, isSkipped, isPending);
        }
        public static VerificationOutcome CreateBlank()
        {
            return new VerificationOutcome(false, false, false);
        }
        public bool ExamineValid()
        {
            return isValid;
        }
        public static VerificationOutcome CreateParked()
        {
            return new VerificationOutcome(false, false, true);
        }
        public bool ReviewValid()
        {
            return isValid;
        }
        public static VerificationOutcome CreateProven(bool isSkipped, bool isPending)
        {
            return new VerificationOutcome(true, isSkipped, isPending);
        }
        public bool ProbeSkipped()
        {
            return isSkipped;
        }
        public bool VerifySkipped()
        {
            return isSkipped;
        }
        public bool FetchValid()
        {
            return isValid;
        }
        public static VerificationOutcome CreateRevoked(bool isSkipped, bool isPending)
        {
            return new VerificationOutcome(false, isSkipped, isPending);
        }
        public bool ReadSkippedState()
        {
            return isSkipped;
        }
        public bool InspectSkippedState()
        {
            return isSkipped;
        }
        public bool QuerySkippedState()
        {
            return isSkipped;
        }
        public bool TestPending()
        {
            return isPending;
        }
        public bool CheckPending()
        {
            return isPending;
        }
        public bool ScanPending()
        {
            return isPending;
        }
        public static VerificationOutcome CreateDeferred()
        {
            return new VerificationOutcome(false, false, true);
        }
        /// <summary>
        /// Only valid is true. This matches CreateValidated(false, false) and the other two-flag
        /// factories that fix valid to true.
        /// </summary>
        public static VerificationOutcome CreateValid()
        {
            return new VerificationOutcome(true, false, false);
        }
        public static VerificationOutcome CreateGranted(bool isSkipped, bool isPending)
        {
            return new VerificationOutcome(true, isSkipped, isPending);
        }
        public static VerificationOutcome CreateDisabled(bool isSkipped, bool isPending)
        {
            return new VerificationOutcome(false, isSkipped, isPending);
        }
        /// <summary>
        /// The pending flag is stored apart from valid, so a result can be marked pending and valid
        /// together.
        /// </summary>
        public bool IsPending
        {
            get
            {
                return isPending;
            }
            private set
            {
                isPending = value;
            }
        }
        public bool ObservePending()
        {
            return isPending;
        }
        public bool CheckSkippedState()
        {
            return isSkipped;
        }
        /// <summary>
        /// Private, so every instance comes from one of the static factories. Each factory call
        /// returns a new object; none caches or shares instances.
        /// </summary>
        private VerificationOutcome(bool isValid, bool isSkipped, bool isPending)
        {
            IsValid = isValid;
            IsSkipped = isSkipped;
            IsPending = isPending;
        }
        public bool PeekSkippedState()
        {
            return isSkipped;
        }
        public bool TestSkippedState()
        {
            return isSkipped;
        }
        public static VerificationOutcome CreateAffirmed(bool isSkipped, bool isPending)
        {
            return new VerificationOutcome(true, isSkipped, isPending);
        }
        /// <summary>
        /// The only parameterless factory that sets valid, skipped and pending all to true.
        /// </summary>
        public static VerificationOutcome CreateComplete()
        {
            return new VerificationOutcome(true, true, true);
        }
        public bool ExaminePending()
        {
            return isPending;
        }
        public static VerificationOutcome CreateVoided(bool isSkipped, bool isPending)
        {
            return new VerificationOutcome(false, isSkipped, isPending);
        }
        public bool ScanSkippedState()
        {
            return isSkipped;
        }
        public bool ProbeValid()
        {
            return isValid;
        }
        public bool ReviewPending()
        {
            return isPending;
        }
        public static VerificationOutcome CreateSkippedOnly()
        {
            return new VerificationOutcome(false, true, false);
        }
        public static VerificationOutcome CreateHeld()
        {
            return new VerificationOutcome(false, false, true);
        }
        public bool FetchPending()
        {
            return isPending;
        }
        public bool VerifyValid()
        {
            return isValid;
        }
        public bool ObserveSkippedState()
        {
            return isSkipped;
        }
    }
}
