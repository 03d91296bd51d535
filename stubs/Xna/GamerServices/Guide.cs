// Stand-in for XNA 3.1's Xbox Guide (Microsoft.Xna.Framework.GamerServices.Guide): storage selector, keyboard overlay, trial and marketplace.
using System;
using System.Threading;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>The system overlay: here a plain on-screen keyboard prompt plus answers for the console services.</summary>
    public static class Guide
    {
        static Game game;
        static KeyboardPrompt prompt;
        static SpriteFont font;
        static Texture2D pixel;

        /// <summary>True while the keyboard overlay is shown.</summary>
        public static bool IsVisible
        {
            get { return prompt != null; }
        }

        /// <summary>The game is never bought here; only a test may change this.</summary>
        public static bool IsTrialMode { get; internal set; } = true;

        /// <summary>Buys nothing: there is no marketplace.</summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.Error.WriteLine("Guide.ShowMarketplace(" + player + "): no marketplace on this platform, nothing bought.");
        }

        /// <summary>Chooses the local disk at once: the result is already completed and the callback has run.</summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            GuideResult result = new GuideResult(state) { CompletedSynchronously = true };
            result.Complete(new StorageDevice(), callback);
            return result;
        }

        /// <summary>The device chosen by BeginShowStorageDeviceSelector.</summary>
        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return (StorageDevice)((GuideResult)result).Value;
        }

        /// <summary>Shows the keyboard overlay; Enter completes it and invokes the callback.</summary>
        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description, string defaultText, AsyncCallback callback, object state)
        {
            if (prompt != null)
                throw new InvalidOperationException("The Guide is already visible.");
            prompt = new KeyboardPrompt
            {
                Title = title ?? "",
                Description = description ?? "",
                Text = defaultText ?? "",
                Callback = callback,
                Result = new GuideResult(state)
            };
            return prompt.Result;
        }

        /// <summary>The text typed into the overlay (null while it is still shown).</summary>
        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return (string)((GuideResult)result).Value;
        }

        /// <summary>Called once by the game's constructor: the overlay takes the window's text input.</summary>
        internal static void Attach(Game g)
        {
            game = g;
            g.Window.TextInput += OnTextInput;
        }

        /// <summary>Window text input (tests call it directly): printable ASCII is typed, Backspace deletes, Enter completes.</summary>
        internal static void OnTextInput(object sender, TextInputEventArgs e)
        {
            KeyboardPrompt p = prompt;
            if (p == null)
                return;
            if (e.Key == Keys.Back || e.Character == '\b')
            {
                if (p.Text.Length > 0)
                    p.Text = p.Text.Substring(0, p.Text.Length - 1);
            }
            else if (e.Key == Keys.Enter || e.Character == '\r' || e.Character == '\n')
            {
                prompt = null;
                p.Result.Complete(p.Text, p.Callback);
            }
            else if (e.Character >= ' ' && e.Character <= '~')
                p.Text += e.Character;
        }

        /// <summary>Called last in the game's Draw (batch not begun): draws the keyboard overlay when shown.</summary>
        internal static void DrawOverlay(SpriteBatch batch)
        {
            KeyboardPrompt p = prompt;
            if (p == null)
                return;
            if (font == null)
                font = game.Content.Load<SpriteFont>("Fonts/Impact_24");
            if (pixel == null)
            {
                pixel = new Texture2D(batch.GraphicsDevice, 1, 1);
                pixel.SetData(new[] { Color.White });
            }
            Viewport view = batch.GraphicsDevice.Viewport;
            int line = font.LineSpacing;
            Rectangle box = new Rectangle(view.Width / 8, view.Height / 2 - line * 3, view.Width * 3 / 4, line * 6);
            batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            batch.Draw(pixel, new Rectangle(0, 0, view.Width, view.Height), Color.Black * 0.6f);
            batch.Draw(pixel, box, new Color(30, 30, 60));
            batch.Draw(pixel, new Rectangle(box.X + 20, box.Y + line * 4, box.Width - 40, line + 10), Color.White);
            batch.DrawString(font, p.Title, new Vector2(box.X + 20, box.Y + line / 2), Color.Gold);
            batch.DrawString(font, p.Description, new Vector2(box.X + 20, box.Y + line * 2), Color.White);
            batch.DrawString(font, p.Text + "_", new Vector2(box.X + 30, box.Y + line * 4 + 5), Color.Black);
            batch.End();
        }

        /// <summary>A shown keyboard overlay.</summary>
        class KeyboardPrompt
        {
            public string Title, Description, Text;
            public AsyncCallback Callback;
            public GuideResult Result;
        }

        /// <summary>The pending or finished answer of a Guide call.</summary>
        class GuideResult : IAsyncResult
        {
            readonly ManualResetEvent done = new ManualResetEvent(false);

            public GuideResult(object state)
            {
                AsyncState = state;
            }

            public object Value { get; private set; }
            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get { return done; } }
            public bool CompletedSynchronously { get; set; }
            public bool IsCompleted { get; private set; }

            /// <summary>Stores the answer, signals completion and invokes the callback.</summary>
            public void Complete(object value, AsyncCallback callback)
            {
                Value = value;
                IsCompleted = true;
                done.Set();
                if (callback != null)
                    callback(this);
            }
        }
    }
}
