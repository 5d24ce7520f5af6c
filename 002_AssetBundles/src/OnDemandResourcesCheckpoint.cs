/*
 * A serializable pair of an ink revision and a checkpoint index, both -1 by default.
 */
using System;

[Serializable]
public class OnDemandResourcesCheckpoint
{
	public int minInkRevision = -1;
	public int checkpointIndex = -1;
}
