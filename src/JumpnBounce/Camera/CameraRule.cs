using System;
using Microsoft.Xna.Framework;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components;
using JumpnBounce.Statics;

namespace JumpnBounce.Camera
{
	/// <summary>
	/// A rule for the camera to follow
	/// </summary>
	public class CameraRule : IComparable<CameraRule>
	{
		/// <summary>
		/// This field is shared by every rule. The Enforce helpers compare against it to choose
		/// between snapping and lerping, so SetStart should be called before rules are enforced.
		/// </summary>
		static Vector2 StartingViewportPosition = Vector2.Zero;

		/// <summary>
		/// These defaults only matter for the tracking constructor, because the border constructor
		/// overwrites all four bounds. MinX defaults to 0.
		/// </summary>
		public float MinX;
		public float MaxX = 1000;
		public float MinY = 100;
		public float MaxY = 820;
		public DeRailObject TrackTarget;
		public float Sensitivity = 0.5f;
		public RuleType RuleType;
		public bool Active = true;
		

		/// <summary>
		/// Creates a Camera Rule
		/// </summary>
		public CameraRule(float minX, float maxX, float minY, float maxY, float sensitivity, RuleType ruleType)
		{
			this.MinX = minX;
			this.MaxX = maxX;
			this.MinY = minY;
			this.MaxY = maxY;
			this.Sensitivity = sensitivity;
			this.RuleType = ruleType;
			// Border rules start inactive, so Enforce ignores them until Active is set. Tracking
			// rules keep the default of true.
			this.Active = false;
		}

		/// <summary>
		/// Creates a Camera Rule
		/// </summary>
		public CameraRule(DeRailObject tracktarget, float sensitivity, RuleType ruleType)
		{
			this.TrackTarget = tracktarget;
			this.Sensitivity = sensitivity;
			this.RuleType = ruleType;
		}
		public static void SetStart(Vector2 vpStart)
		{
			StartingViewportPosition = vpStart;
		}

		/// <summary>
		/// Enforces the rules of the camera
		/// </summary>
		public void Enforce(DeRailViewPort viewport, float dt)
		{
			// Each frame moves the view by a fraction Sensitivity * dt of the remaining distance.
			// For example, 0.5 * 0.016 moves it 0.8% of the gap per frame.
			if (!Active) return;
			if (RuleType == RuleType.Border)
			{
				// Y is clamped only while the view overlaps this rule's X span. For example, with
				// MinX 500 and a width of 1280, checks run for X from -780 up to MaxX.
				if (viewport.Position.X >= MinX - viewport.View.Width
					&& viewport.Position.X < MaxX)
				{
					EnforceMinY(viewport,dt);
					EnforceMaxY(viewport, dt);
				}
			}
			else if (RuleType == RuleType.BorderX)
			{
				// This mirrors Border: X is clamped only while the view overlaps the rule's Y
				// span.
				if (viewport.Position.Y >= MinY - viewport.View.Height
					&& viewport.Position.Y < MaxY)
				{
					EnforceMinX(viewport, dt);
					EnforceMaxX(viewport, dt);
				}
			}
			else if (RuleType == RuleType.BorderXMaxY)
			{
				// This variant is only bounded from above in Y, so it applies anywhere the view
				// reaches below MinY - Height.
				if (viewport.Position.Y >= MinY - viewport.View.Height)
				{
					EnforceMaxY(viewport, dt);
					EnforceMaxX(viewport, dt);
					EnforceMinX(viewport, dt);
				}
			}
			else if (RuleType == RuleType.BorderXMinY)
			{
				// This variant applies anywhere the view's top is above MaxY.
				if (viewport.Position.Y < MaxY)
				{
					EnforceMinY(viewport, dt);
					EnforceMaxX(viewport, dt);
					EnforceMinX(viewport, dt);
				}
			}
			else if (RuleType == RuleType.BorderYMaxX)
			{
				// This variant applies anywhere the view reaches right of MinX - Width.
				if (viewport.Position.X >= MinX - viewport.View.Width)
				{
					EnforceMinY(viewport, dt);
					EnforceMaxY(viewport, dt);
					EnforceMaxX(viewport, dt);
				}
			}
			else if (RuleType == RuleType.BorderYMinX)
			{
				// This variant applies anywhere the view's left edge is left of MaxX.
				if (viewport.Position.X < MaxX)
				{
					EnforceMinY(viewport, dt);
					EnforceMaxY(viewport, dt);
					EnforceMinX(viewport, dt);
				}
			}
			else if (RuleType == RuleType.Track)
			{
				// -------- X -------- //

				// Check if the position edge is within the view (left)
				if ((viewport.Position.X + LevelSettings.ViewportPadding.X) > TrackTarget.Position.X)
				{
					// Completely enforce the rule to start with
					if (viewport.Position.X > TrackTarget.Position.X)
						viewport.Position.X = TrackTarget.Position.X;
					// Otherwise slowly lerp towards it
					else
						viewport.Position.X = MathHelper.Lerp(viewport.Position.X, TrackTarget.Position.X - LevelSettings.ViewportPadding.X, Sensitivity *dt);
				}
				// Check if the position edge is within the view (right)
				else if ((viewport.Position.X + viewport.View.Width - LevelSettings.ViewportPadding.X) < TrackTarget.Position.X)
				{
					// Completely enforce the rule to start with
					if ((viewport.Position.X + viewport.View.Width) < TrackTarget.Position.X)
						viewport.Position.X = TrackTarget.Position.X - viewport.View.Width;
					// Otherwise slowly lerp towards it
					else
						viewport.Position.X = MathHelper.Lerp(viewport.Position.X, TrackTarget.Position.X + LevelSettings.ViewportPadding.X - viewport.View.Width, Sensitivity * dt);
				}

				// -------- Y -------- //

				// Check if the position edge is within the view (up)
				if ((viewport.Position.Y + LevelSettings.ViewportPadding.Y)> TrackTarget.Position.Y)
				{
					// Completely enforce the rule to start with
					if (viewport.Position.Y > TrackTarget.Position.Y)
						viewport.Position.Y = TrackTarget.Position.Y;
					// Otherwise slowly lerp towards it
					else
						viewport.Position.Y = MathHelper.Lerp(viewport.Position.Y, TrackTarget.Position.Y - LevelSettings.ViewportPadding.Y, Sensitivity* dt);
				}
				// Check if the position edge is within the view (down)
				else if ((viewport.Position.Y + viewport.View.Height - LevelSettings.ViewportPadding.Y) < TrackTarget.Position.Y)
				{
					// Completely enforce the rule to start with
					if ((viewport.Position.Y + viewport.View.Height) < TrackTarget.Position.Y)
						viewport.Position.Y = TrackTarget.Position.Y - viewport.View.Height;
					// Otherwise slowly lerp towards it
					else
						viewport.Position.Y = MathHelper.Lerp(viewport.Position.Y, TrackTarget.Position.Y + LevelSettings.ViewportPadding.Y - viewport.View.Height, Sensitivity * dt);

				}
			}
		}

		/// <summary>
		/// Enforces the rule for the min y
		/// </summary>
		protected void EnforceMinY(DeRailViewPort viewport, float dt)
		{
			// The lerp starts from the stored start position, not the current one. For a given dt,
			// the result is therefore the same point between the start and MinY every frame.
			if (viewport.Position.Y < MinY)
			{
				// Completely enforce the rule to start with
				if (StartingViewportPosition.Y >= MinY)
					viewport.Position.Y = MinY;
				// Otherwise slowly lerp towards it
				else
					viewport.Position.Y = MathHelper.Lerp(StartingViewportPosition.Y, MinY, Sensitivity * dt);
			}
		}

		/// <summary>
		/// Enforces the rule for the max y
		/// </summary>
		protected void EnforceMaxY(DeRailViewPort viewport, float dt)
		{
			// Position is the top edge, so the bottom bound becomes MaxY - Height. For example,
			// MaxY 820 with a height of 720 clamps the top at 100.
			if (viewport.Position.Y > MaxY - viewport.View.Height)
			{
				// Completely enforce the rule to start with
				if (StartingViewportPosition.Y <= MaxY - viewport.View.Height)
					viewport.Position.Y = MaxY - viewport.View.Height;
				// Otherwise slowly lerp towards it
				else
					viewport.Position.Y = MathHelper.Lerp(StartingViewportPosition.Y, MaxY - viewport.View.Height, Sensitivity * dt);
			}
		}

		/// <summary>
		/// Enforces the rule for the min x
		/// </summary>
		protected void EnforceMinX(DeRailViewPort viewport, float dt)
		{
			// This works like EnforceMinY, using the left edge and the start X.
			if (viewport.Position.X < MinX)
			{
				// Completely enforce the rule to start with
				if (StartingViewportPosition.X >= MinX)
					viewport.Position.X = MinX;
				// Otherwise slowly lerp towards it
				else
					viewport.Position.X = MathHelper.Lerp(StartingViewportPosition.X, MinX, Sensitivity * dt);
			}
		}

		/// <summary>
		/// Enforces the rule for the max x
		/// </summary>
		protected void EnforceMaxX(DeRailViewPort viewport, float dt)
		{
			// The right bound becomes MaxX - Width. For example, MaxX 1000 with a width of 800
			// clamps the left edge at 200.
			if (viewport.Position.X > MaxX - viewport.View.Width)
			{
				// Completely enforce the rule to start with
				if (StartingViewportPosition.X <= MaxX - viewport.View.Width)
					viewport.Position.X = MaxX - viewport.View.Width;
				// Otherwise slowly lerp towards it
				else
					viewport.Position.X = MathHelper.Lerp(StartingViewportPosition.X, MaxX - viewport.View.Width, Sensitivity * dt);
			}
		}


		/// <summary>
		/// This is negated so that sorting puts higher RuleType values first.
		/// </summary>
		public int CompareTo(CameraRule other)
		{
			// Order largest -> smallest so backwards to what you'd expect.
			return -this.RuleType.CompareTo(other.RuleType);
		}
	}
}
