// Stand-in for the force platform package (SolviraDevelopment.PlatformPackage and its StaticVR
// namespace), a device: the platform's input replays a recording of x,y samples.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace SolviraDevelopment.PlatformPackage.StaticVR
{
    /// <summary>
    /// The platform's sizes, in millimetres.
    /// </summary>
    public static class StaticVR_ModelInfo
    {
        public static Vector2 motionVRSize = new Vector2(1000, 1000);
        public static Vector2 staticVRGap = new Vector2(100, 0);
    }

    public class StaticVR_Manager : MonoBehaviour
    {
        public static StaticVR_Manager instance;
        public bool PopUpsActive = true;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(this);
            }
        }

        public static class Input
        {
            private static List<Vector2> samples = new List<Vector2>();
            private static int next;

            /// <summary>
            /// Reads a recording: one "x,y" line a sample (invariant decimals, -1..1, 50 a second); none for null.
            /// </summary>
            public static void Load(string path)
            {
                samples = path == null ? new List<Vector2>() : File.ReadAllLines(path)
                    .Where(line => line.Trim() != "")
                    .Select(line => line.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray())
                    .Select(v => new Vector2(v[0], v[1])).ToList();
                next = 0;
            }

            /// <summary>
            /// The next sample of the recording, wrapping to its start at its end; (0, 0) when there is none.
            /// The stand-in has no smoothing.
            /// </summary>
            public static Vector2 GetAxis(bool smooth)
            {
                if (samples.Count == 0)
                {
                    return Vector2.zero;
                }
                Vector2 sample = samples[next];
                next = (next + 1) % samples.Count;
                return sample;
            }
        }
    }
}

namespace SolviraDevelopment.PlatformPackage
{
    public class SubPlatformPanel_UIManager : MonoBehaviour
    {
        public static SubPlatformPanel_UIManager instance;
        public GameObject StaticVRSubPanel;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(this);
            }
        }

        public void ToggleStaticVRSubPanel(bool show)
        {
            StaticVRSubPanel.SetActive(show);
        }
    }
}
