// Stand-in for Unity's assets and rendering components: Sprite, AudioClip, AudioSource (no sound device:
// it prints the clip's name), Canvas, Camera (main is the headset), LineRenderer (keeps its positions),
// RenderTexture (nothing renders into it, so it stays blank) and Texture2D (RGB pixels, real PNG files).
using System;
using System.Collections.Generic;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Console.Out.WriteLine("[sound] " + clip.name);
    }

    public class Canvas : Behaviour { }

    public class Camera : Behaviour
    {
        public static Camera main { get; set; }
    }

    public class LineRenderer : Behaviour
    {
        private readonly List<Vector3> positions = new List<Vector3>();

        public int positionCount
        {
            get => positions.Count;
            set
            {
                if (value < positions.Count) positions.RemoveRange(value, positions.Count - value);
                while (positions.Count < value) positions.Add(Vector3.zero);
            }
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public enum TextureFormat { RGB24 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        private byte[] pixels;

        /// <summary>
        /// Three bytes a pixel, allocated on first use.
        /// </summary>
        internal byte[] Pixels => pixels ??= new byte[width * height * 3];
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Copies the source rectangle of RenderTexture.active to (destX, destY), clipped to both.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            int columns = Math.Min((int)source.width, Math.Min(from.width - (int)source.x, width - destX));
            for (int row = 0; row < Math.Min((int)source.height, Math.Min(from.height - (int)source.y, height - destY)); row++)
            {
                Array.Copy(from.Pixels, (((int)source.y + row) * from.width + (int)source.x) * 3, Pixels, ((destY + row) * width + destX) * 3, columns * 3);
            }
        }

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var stream = new MemoryStream();
            new ImageWriter().WritePng(Pixels, width, height, ColorComponents.RedGreenBlue, stream);
            return stream.ToArray();
        }
    }
}
