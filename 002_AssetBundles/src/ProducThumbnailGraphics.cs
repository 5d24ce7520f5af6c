/*
 * Serializable data holder linking one string id to three sprites.
 */
using UnityEngine;
using System;

[Serializable]
public class ProducThumbnailGraphics
{
    public string id;
    public Sprite spriteWide;
    public Sprite spriteSquare;
    public Sprite spriteOffer;
}
