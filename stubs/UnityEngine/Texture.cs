// Stand-in of the Unity engine: textures, render textures and Graphics.Blit as plain pixel arrays.
using System;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }
    public enum RenderTextureReadWrite { Default, Linear, sRGB }

    public class Texture : Object
    {
        internal Color[] pixels;

        public int width { get; internal set; }
        public int height { get; internal set; }
        public TextureWrapMode wrapMode { get; set; }

        internal void Allocate(int w, int h)
        {
            width = Math.Max(w, 0);
            height = Math.Max(h, 0);
            pixels = new Color[width * height];
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Allocate(width, height);
            format = textureFormat;
        }

        public TextureFormat format { get; }

        /// <summary>
        /// This stub always clamps coordinates that fall outside the texture and never reads
        /// wrapMode. Unity clamps or repeats them according to the wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            if (width == 0 || height == 0) return Color.clear;
            x = Math.Clamp(x, 0, width - 1);
            y = Math.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            pixels[y * width + x] = color;
        }

        // Copies a region of RenderTexture.active into this texture at (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            if (from == null) return;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y;
                    if (sx < 0 || sy < 0 || sx >= from.width || sy >= from.height) continue;
                    SetPixel(destX + x, destY + y, from.pixels[sy * from.width + sx]);
                }
        }

        /// <summary>
        /// Apply does nothing here, because every read uses the pixel array directly. Unity uploads
        /// the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth) { Allocate(width, height); }

        /// <summary>
        /// A new texture is made on every call, and depth, format and readWrite go unused. Unity
        /// hands out textures from a pool.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            return new RenderTexture(width, height, depthBuffer);
        }

        /// <summary>
        /// Releasing does nothing here; the texture is simply left to the garbage collector. Unity
        /// returns it to its pool.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public static class Graphics
    {
        // Copies the source's pixels into dest, scaled to dest's size by nearest sampling.
        public static void Blit(Texture source, RenderTexture dest)
        {
            // This stub samples the nearest pixel and leaves RenderTexture.active unchanged. Unity
            // filters through a shader and makes dest the active render target after the blit.
            if (source == null || dest == null || source.pixels == null || source.width == 0 || source.height == 0) return;
            for (int y = 0; y < dest.height; y++)
                for (int x = 0; x < dest.width; x++)
                    dest.pixels[y * dest.width + x] = source.pixels[(y * source.height / dest.height) * source.width + x * source.width / dest.width];
        }
    }
}
