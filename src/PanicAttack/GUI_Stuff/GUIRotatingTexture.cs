/*
 * A GUI control that draws an optional texture, loaded by name from the GUI content folder,
 * rotated by Rotation degrees around Origin. Its bounds grow to cover the unrotated texture.
 */
using System.Xml.Serialization;
using DeRail_2D;
using DeRail_2D.Components.GUI;
using DeRail_2D.Components.GUI.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PanicAttack.GUI_Stuff
{
    public class GUIRotatingTexture : GUIControl
    {
        #region Members

        [XmlIgnore]
        public Texture2D Texture;

        [XmlIgnore]
        public float Rotation;

        [XmlAttribute("Texture")]
        public string TextureName = "";

        [XmlAttribute]
        public float MinRotation;
        [XmlAttribute]
        public float MaxRotation = 2f;

        public Vector2 Origin = Vector2.Zero;



        #endregion

        #region Initialization

        public GUIRotatingTexture()
        {
        }

        #endregion

        #region Update and draw

        public override void Initialize()
        {
            base.Initialize();
            if (!string.IsNullOrEmpty(TextureName))
            {
                try
                {
                    // Any load failure leaves Texture null, so Draw skips the texture and
                    // MakeBounds falls back to the base bounds.
                    Texture = DeRailGame.Instance.Content.Load<Texture2D>("GUI\\" + TextureName);
                }
                catch (System.Exception)
                {
                    Texture = null;
                }
            }
        }

        public override bool Draw()
        {
            // The texture is drawn only when base drawing reports success, and that result is
            // passed back to the caller.
            if (base.Draw())
            {
                if (Texture != null)
                {
                    // Rotation is kept in degrees and converted here; for example, 90 becomes
                    // about 1.571 radians.
                    SpriteBatch.Draw(Texture, DrawPosition, null, Color.White, MathHelper.ToRadians(this.Rotation), Origin, 1.0f, SpriteEffects.None, 0.0f);
                }
                return true;
            }
            return false;
        }

        protected override Rectangle MakeBounds()
        {
            if (Texture == null)
                return base.MakeBounds();
            // The texture rectangle takes the texture's full unrotated size, placed at
            // DrawPosition.
            Rectangle textureRect = new Rectangle((int)DrawPosition.X, (int)DrawPosition.Y, Texture.Width, Texture.Height);
            return Rectangle.Union(base.MakeBounds(), textureRect);
        }

        #endregion
    }
}
