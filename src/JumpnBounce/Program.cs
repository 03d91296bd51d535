using DeRail_2D;
using DeRail_2D.Components;
using DeRail_2D.Components.Calculations;
using DeRail_2D.Components.GameStates;
using DeRail_2D.Components.Level;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.Physics;
using DeRail_2D.Components.Render;
using DeRail_2D.Components.Threading;
using JumpnBounce;
using JumpnBounce.GameStates;

namespace JumpnBounce
{
	/// <summary>
	///   The main class.
	/// </summary>
	internal static class Program
	{
		/// <summary>
		///   The main entry point for the application.
		/// </summary>
		private static void Main(string[] args)
		{
			// Create the Game
			using (var game = new JumpnBounce())
			{
				// Run blocks until the game exits, and the using block then disposes the game
				// along with the resources it owns.
				game.Run();
			}
		}
	}
}
