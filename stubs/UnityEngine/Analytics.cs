// Stand-in for the engine: analytics events and the hardware cursor, which are only recorded and printed.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        NotInitialized,
        AnalyticsDisabled,
        TooManyItems,
        SizeLimitReached,
        TooManyRequests,
        InvalidData,
        UnsupportedPlatform
    }

    public static class Analytics
    {
        /// <summary>Every event sent, as printed.</summary>
        internal static readonly List<string> s_sent = new List<string>();

        public static AnalyticsResult CustomEvent(string customEventName)
        {
            return CustomEvent(customEventName, null);
        }

        /// <summary>Prints "[analytics] name key=value ..." in the dictionary's order.</summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            StringBuilder line = new StringBuilder("[analytics] " + customEventName);
            if (eventData != null)
            {
                foreach (KeyValuePair<string, object> pair in eventData)
                {
                    line.Append(' ').Append(pair.Key).Append('=').Append(string.Format(CultureInfo.InvariantCulture, "{0}", pair.Value));
                }
            }
            s_sent.Add(line.ToString());
            Host.Print(line.ToString());
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine
{
    public enum CursorMode
    {
        Auto = 0,
        ForceSoftware = 1
    }

    public static class Cursor
    {
        private static Texture2D s_texture;
        private static Vector2 s_hotspot;

        /// <summary>Back to the default cursor without printing, for Host.Reset.</summary>
        internal static void ResetState()
        {
            s_texture = null;
            s_hotspot = Vector2.zero;
        }

        /// <summary>Prints "[cursor] name offset (x, y)" (or "default" for no texture) when the cursor changes.</summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            if (ReferenceEquals(texture, s_texture) && hotspot == s_hotspot)
            {
                return;
            }
            s_texture = texture;
            s_hotspot = hotspot;
            Host.Print("[cursor] " + (texture != null ? texture.name : "default") + " offset " + hotspot);
        }
    }
}
