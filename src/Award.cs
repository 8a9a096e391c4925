using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace DoubleVision
{
    /// <summary>
    /// A class for awards in the end of level screen
    /// </summary>
    public class Award
    {
        public string Name { get; set; }
        public string TextureAssetName { get; set; }
        public Texture2D Texture { get; private set; }

        /// <summary>
        /// TextureAssetName must be set first. Texture stays null until this is called.
        /// </summary>
        public void LoadTexture(ContentManager content)
        {
            Texture = content.Load<Texture2D>(TextureAssetName);
        }
    }
}
