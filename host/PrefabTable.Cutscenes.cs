// The prefab table's part for the cutscene player: the story panel with its three actor slots,
// the tutorial cursor, the effects the script commands load, and the summon page the tutorial
// drives, with their buttons.
using UnityEngine;

namespace Host
{
    public static partial class PrefabTable
    {
        /// <summary>
        /// The prefab's resource path picks its setup: the plot and summon panels get their own,
        /// the hit particle gets a ParticleSystem, and every other path gets a bare UISprite on its
        /// root.
        /// </summary>
        static void Cutscenes(string path, GameObject prefab)
        {
            switch (path)
            {
                case "Main/PlotPanel":
                    PlotPanel(prefab.GetComponent<PlotPanel>());
                    break;
                case "Main/SummonPanel":
                    SummonPanel(prefab.GetComponent<SummonPanel>());
                    break;
                case "Main/HitParticle":
                    Add(prefab.transform, typeof(ParticleSystem));
                    break;
                default:
                    Add(prefab.transform, typeof(UISprite));
                    break;
            }
        }

        static void PlotPanel(PlotPanel plot)
        {
            Add(plot, typeof(BoxCollider));
            Add(plot.Container.transform, typeof(UIWidget));
            Wire(Child(plot.Container, "ButtonSkip"), plot, "ButtonSkip");
            Child(plot.Container, "UpperContainer");
            // The speaker's border, image, label and the message are moved under Console. false
            // keeps their local positions rather than their world positions.
            foreach (Component part in new Component[] { plot.SpeakerBorder, plot.SpeakerImage, plot.SpeakerLabel, plot.Message })
                part.transform.SetParent(plot.Console.transform, false);
            Add(plot.BGBlack.transform, typeof(UISprite));
            Add(plot.EyeFx.transform, typeof(UIWidget));
            // One actor per slot name, with the array sized by the names. x is (i - 1) * 350, so
            // left, center and right sit at -350, 0 and 350, all at y -60.
            string[] slots = { "left", "center", "right" };
            plot.Characters = new Transform[slots.Length];
            for (int i = 0; i < slots.Length; i++)
            {
                plot.Characters[i] = Child(plot.Character, slots[i], typeof(Actor)).transform;
                plot.Characters[i].localPosition = new Vector3((i - 1) * 350, -60);
            }
        }

        static void SummonPanel(SummonPanel summon)
        {
            // Wire hands back the button's object, so each Pointer child is made under its own
            // summon button.
            Child(Wire(summon.ButtonHonorX1, summon, "SummonHonor1"), "Pointer");
            Child(Wire(summon.ButtonRareX1, summon, "SummonRare1"), "Pointer");
            Wire(summon.ButtonRight, summon, "Next");
        }
    }
}
