/*
 * Plain data holder for avatar settings; its lists start empty rather than null.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarDefinition
{
    public int Priority;
    public float Weight;
    public List<EmotionType> Layers = new();
    public List<float> Scales = new();
    public List<string> Tags = new();
    public string Label = "";
}
