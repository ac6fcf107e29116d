// Stand-in for Unity's immediate-mode GUI and textures: nothing is drawn here; a button
// answers the player's tap, and textures keep the size that their PNG data gives.
using System;
using System.Buffers.Binary;
using System.IO;

namespace UnityEngine {
    public static class GUI {
        // The first button drawn that holds the frame's tap takes it, as in IMGUI.
        public static bool Button(Rect position, string text, GUIStyle style) {
            if (Engine.tap is (float x, float y) && x >= position.x && y >= position.y
                && x < position.x + position.width && y < position.y + position.height) {
                Engine.tap = null;
                return true;
            }
            return false;
        }
    }

    public class GUIStyle {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUIStyleState {
        public Color textColor;
        public Texture2D background;
    }

    public enum TextAnchor { MiddleCenter = 4 }

    public struct Color {
        public float r, g, b, a;
        public static Color white => new Color { r = 1, g = 1, b = 1, a = 1 };
    }

    public struct Rect {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public class Texture {
        public int width;
        public int height;
    }

    public class Texture2D : Texture {
        public Texture2D(int width, int height) {
            this.width = width;
            this.height = height;
        }

        // Reads the size from a PNG's header; false for data that is no PNG.
        public bool LoadImage(byte[] data) {
            if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') { return false; }
            width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
            height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
            return true;
        }
    }

    // Reads a local file; it is done as soon as it is made.
    public class WWW {
        readonly byte[] bytes;

        public WWW(string url) {
            bytes = File.ReadAllBytes(url);
        }

        public bool isDone => true;

        public Texture2D texture {
            get {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                return tex;
            }
        }
    }
}
