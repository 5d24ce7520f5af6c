/// <summary>
/// Speaker kinds: player at 0 and npc at 1.
/// </summary>
public enum SpeakerKind
{
	player = 0,
	npc = 1,
}
