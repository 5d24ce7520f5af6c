// Ten script-table lists; an id matching none of the names 0..4 is looked up in list 4, where the default category common files its texts.
public enum LoadingHintCategory
{
	common = 4,
}
