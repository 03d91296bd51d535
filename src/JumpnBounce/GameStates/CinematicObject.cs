/*
 * Plays scripted scenes: the Cinematic state reads a list of objects from
 * Content/Cinematics/<state name>.xml, turns each into a CinematicObject and registers it. Each
 * CinematicObject runs its own ';'-separated script, handling one command per update and moving on
 * only when that command is done, so a goto lasts until the target is reached and a wait until its
 * timer runs out. The state draws the scene into a 1280x720 render target and stretches that
 * texture onto the screen; pressing A clears the current state and opens the high score table.
 */
using System;
using DeRail_2D.Components.Objects;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;
using System.IO;
using Sprites;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DeRail_2D.Components.GameStates;
using DeRail_2D.Components.Objects.StaticObjects;
using DeRail_2D.Components.Draw;
using DeRail_2D;
using DeRail_2D.Components.GUI;
using DeRail_2D.Components.Sound;
using DeRailInput;
using Microsoft.Xna.Framework.Audio;
using JumpnBounce.GUI_Stuff;


namespace JumpnBounce.GameStates
{
    /// <summary>
    /// Cinematic objects can be used in cinematic scenes.
    /// </summary>
    [XmlRoot("CinematicObject")]
    public class SerializedCinematicObject
    {
        /// <summary>
        /// Passed straight to the sprite manager's GetSprite when the object is built.
        /// </summary>
        public int SpriteID = -1;
        public string Animation = String.Empty;
        public Vector2 Position = Vector2.Zero;
        /// <summary>
        /// Commands separated by ';', each written as name or name:param/param, e.g.
        /// "goto:640/360/200;wait:1.5;end".
        /// </summary>
        public string Script = String.Empty;
    }
    public class CinematicObject : AnimatedObject
    {

        /// <summary>
        /// Index of the running command; it only ever increases, so once it passes the last command
        /// UpdateLogic returns at once and the script never repeats.
        /// </summary>
        int currentCommand = 0;
         
        public List<string> Commands = new List<string>();

        /// <summary>
        /// Seconds counted only while TimerEnabled is set; read by the wait command.
        /// </summary>
        public float Timer = 0f;
        public bool TimerEnabled = false;

        public bool Visible = true;

        public CinematicObject(SerializedCinematicObject serialized)
             : base(serialized.Position, DeRailGame.Instance.SpriteManager.GetSprite(serialized.SpriteID), serialized.Animation)
        {
            seed = 0;

            // Split keeps empty entries, so a trailing ';' or a ';;' yields an empty command, and
            // the script halts there because an empty line returns before any command runs.
            Commands.AddRange(serialized.Script.Split(';'));

            Sprite.GetAnimation(Animation).Start();
        }

        public CinematicObject(Vector2 position, Sprite sprite, string animation, String script)
            : base(position, sprite, animation)
        {
            seed = 0;

            Commands.AddRange(script.Split(';'));

            Sprite.GetAnimation(Animation).Start();
        }

        public override void Register(ObjectManager objectmanager)
        {
            base.Register(objectmanager);

            ObjectManager.SubscribeToDraw(this, GameState.Current.GetDrawManager("SortedDrawManager"));
            ObjectManager.SubscribeToUpdate(this, GameState.Current.GetUpdateManager("BasicUpdateManager"));
        }


        public override void UpdateLogic(GameTime gameTime)
        {
            string line = "";

            if (currentCommand < Commands.Count)
            {
                line = Commands[currentCommand];
            }
            
            if (line == "")
              {
                return;
              }

            // Trimming lets the XML put spaces or line breaks between commands; a whitespace-only
            // entry becomes an empty command name, matches no branch and so also halts the script.
            line = line.Trim();       

            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // The timer is advanced before the command runs, but on the first frame of a wait it
            // is still off, so counting starts on the following frame.
            if (TimerEnabled)
            {
                Timer += seconds;
            }

            // split command and parameters
            String[] commandsandparams = line.Split(':');
            String command = commandsandparams[0];
            // parameters is null when there is no ':', so only commands that read no parameters
            // (stopallcues, end) may be written without one.
            String[] parameters = commandsandparams.Length > 1 ? commandsandparams[1].Split('/') : null;

            // GoTo
            if (command == "goto")
            {
                // create target vector
                Vector2 goal = new Vector2(int.Parse(parameters[0]), int.Parse(parameters[1]));
                // create speed float with en-US culture!
                float speed = Single.Parse(parameters[2], new CultureInfo("en-US").NumberFormat);
                // check if the object should move or pick the next command
                if (Position != goal)
                {
                    // get movement vector
                    Vector2 direction = goal - Position;
                    //check if we would move past the target point and adjust our movement
                    if (direction.Length() > speed * seconds)
                    {
                        // Clamp the step to speed*seconds: from (0,0) to (100,0) at speed 50 with
                        // a 0.02 s frame the step is 1 unit; once the remaining distance is no
                        // more than one step the raw difference is added, landing exactly on goal
                        // so the next frame's equality test advances the command.
                        direction.Normalize();
                        direction *= speed * seconds;
                    }
                    // do the actual moving
                    Position += direction;
                }
                else
                {
                    // we're at our target point, pick next command
                    currentCommand++;
                }
            }
            // Change Animation
            else if (command == "animation")
            {
                Animation = parameters[0];
                Sprite.GetAnimation(Animation).Start();
                currentCommand++;
            }
            // Wait X seconds (using floats)
            else if (command == "wait")
            {
                // A wait resets the timer on its first frame and turns it off when done, so the
                // next wait again counts from zero; "wait:1.5" ends on the first frame where Timer
                // reaches 1.5.
                if (!TimerEnabled)
                {
                    TimerEnabled = true;
                    Timer = 0f;
                }

                float waitSeconds = Single.Parse(parameters[0], new CultureInfo("en-US").NumberFormat);
                if (Timer >= waitSeconds)
                {
                    TimerEnabled = false;
                    currentCommand++;
                }
            }
            // Play a sound
            else if (command == "playcue")
            {            
                // Cues are played with this object as owner, which is what stopcue and stopallcues
                // use to find them.
                SoundManager.PlayCue(parameters[0], this);
                currentCommand++;
            }
            // Stop a specific sound
            else if (command == "stopcue")
            {
                SoundManager.StopCue(parameters[0], this);
                currentCommand++;
            }
            // Stop all sounds
            else if (command == "stopallcues")
            {
                SoundManager.StopMine(this);
                currentCommand++;   
            }       
            // Change visibility
            else if (command == "visible")
            {
                // Only the exact text "true" shows the object; anything else, including "True",
                // hides it.
                if(parameters[0] == "true")
                    Visible = true;
                else
                    Visible = false;

                currentCommand++;
            }
            // Activate a GUI
            else if (command == "gui")
            {
                GUI.ActivateGUI(parameters[0]);
                currentCommand++;
            }
            // Start the high scores table
            else if (command == "end")
            {
                GUIFactory.StartHighscoreTable(this);
                currentCommand++;
            }

        }

        /// <summary>
        /// Hidden objects keep running their script; only drawing is skipped.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (Visible)
                base.Draw(gameTime);
        }
    }
  


    public class Cinematic : GameState
    {

        /// <summary>
        /// Static, so one render target is shared by every Cinematic and created only on the first
        /// activation.
        /// </summary>
        private static RenderTarget2D RenderTarget;
        private static Texture2D Texture;

        List<SerializedCinematicObject> SerializedObjects;

        public Cinematic(string name)
            : base(DeRailGame.Instance, name, false)
        {
            // CinematicObject.Register looks managers up by these names on GameState.Current, so
            // objects land here only if this state is current when they register.
            AddDrawManager(new global::JumpnBounce.DrawManagers.SortedDrawManager(Game));
            AddUpdateManager(new DeRail_2D.Components.Update.BasicUpdateManager(Game));
        }

        protected override void DoLoad()
        {

            // A fresh object tree is set up on every load, before objects are registered into it.
            ObjectManager.ObjectTree = new DeRail_2D.OctTree(new Vector4(0, 1280, 720, 0));

            //load the XML 
            FileStream stream = File.OpenRead("Content/Cinematics/" + this.Name + ".xml");
            
            // Deserialization errors are rethrown to the caller; the finally block closes the file
            // either way.
            try
            {
                XmlSerializer Serializer = new XmlSerializer(typeof(List<SerializedCinematicObject>), new Type[] { typeof(SerializedCinematicObject) });

                SerializedObjects = (List<SerializedCinematicObject>)Serializer.Deserialize(stream);
            }
            catch (Exception e)
            {
                String s = e.Message;
                throw;
            }
            finally
            {
                stream.Close();
                
            }


            //1: read every object from our xml file

            foreach (SerializedCinematicObject so in SerializedObjects)
            {
                // 2: make a CinematicObject from the SerializedCinematicObject

                // 3: Add the object to the Object Manager
                ObjectManager.RegisterObject(new CinematicObject(so));
            }

            base.DoLoad();
        }

        protected override void PostUpdateLogic(GameTime gameTime)
        {
            // A skips the scene: Current is cleared before the high score table starts, the same
            // call the end command makes.
            if (InputHelper.Instance.IsButtonPressed(Buttons.A))
            {
                GameState.Current = null;

                GUIFactory.StartHighscoreTable(this);
            }
            base.PostUpdateLogic(gameTime);
        }

        protected override void DoActivate()
        {
            // Scene coordinates run from the origin, so the viewport is moved back there on each
            // activation.
            Game.ViewPort.Position = new Vector2(0, 0);
            if (RenderTarget == null)
                RenderTarget = new RenderTarget2D(GraphicsDevice, 1280, 720, false, SurfaceFormat.Color, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);

            base.DoActivate();
        }
    #region Draw Methods

    protected override void PreDrawLogic(GameTime gameTime)
    {
      // The scene is drawn into the cleared target, which PostDrawLogic then puts on the screen.
      if (RenderTarget != null)
      {
        GraphicsDevice.SetRenderTarget(0, RenderTarget);
        GraphicsDevice.Clear(Color.Black);
      }

      base.PreDrawLogic(gameTime);
    }

    protected override void PostDrawLogic(GameTime gameTime)
            {
                if (RenderTarget != null)
                {
                    GraphicsDevice.SetRenderTarget(0, null);
                    // Unbind the target before reading its texture, then draw it stretched over
                    // SafeArea1280p when DownScale is set, otherwise over the full view.
                    Texture = RenderTarget.GetTexture();

                    GraphicsDevice.Clear(Color.Black);

                    SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

                    SpriteBatch.Draw(Texture, JumpnBounce.DownScale ? Game.SafeArea1280p : Game.ViewPort.View, Color.White);

                    SpriteBatch.End();
                }

                base.PostDrawLogic(gameTime);
            }
        #endregion
    }
    
}
