/*
 * Doubly linked node holding an AvatarPart and its neighbour links.
 */
using UnityEngine;

public class ChainNode
{
    public AvatarPart Item;
    public ChainNode Next;
    public ChainNode Previous;
}
