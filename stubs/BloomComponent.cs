// Stand-in for the bloom post-process renderer. Its effects are .fx files, which cannot be
// compiled on these machines, so it keeps the chosen settings and draws nothing extra.
using Microsoft.Xna.Framework;

namespace DoubleVision
{
    public class BloomSettings
    {
        public readonly string Name;

        public BloomSettings(string name)
        {
            Name = name;
        }

        public static BloomSettings[] PresetSettings =
        {
            new BloomSettings("Default"),
            new BloomSettings("Soft"),
            new BloomSettings("Desaturated"),
            new BloomSettings("Saturated"),
            new BloomSettings("Blurry"),
            new BloomSettings("Subtle"),
        };
    }

    public class BloomComponent : DrawableGameComponent
    {
        public BloomSettings Settings { get; set; }

        public BloomComponent(Game game)
            : base(game)
        {
        }
    }
}
