/*
 * Gives a world object trigger behaviour. Each Update it looks for other actors, optionally of one
 * ActorType, that are inside or touching TriggerZone. It then activates, toggles or deactivates
 * itself according to TriggerType and TriggerMode, and Activate and Deactivate pass the change on
 * to every ActiveObject whose Tag equals TargetTag. The resulting activation and overlap state
 * picks which Visuals play, draw and collide, and whether the emitter runs. Subclasses hook in
 * through Overlapping, IsAnimationStopped and IsParticleEmitterActivated.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;

using Bismuth.Framework;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Particles;
using Bismuth.Framework.Physics;
using Bismuth.Framework.Mathematics;

using Microsoft.Xna.Framework;
#endregion

namespace Mutanimalz.GameObjects
{
	/// <summary>
	/// ActiveObjects can be activated or deactivated by overlapping other objects, or by calling Activate() or Deactivate().
	/// Visuals of this object are then shown, hidden or played based on activation state and overlapping state.
	/// </summary>
	public class ActiveObject : Actor
	{
		#region Constructors

		public ActiveObject(MutanimalzGame game)
			: base(game)
		{
			// The emitter is bound to Body but is updated only once a ParticleEffect has been
			// assigned.
			ParticleEmitter = new ParticleEmitter(Body);
			ParticleEmitter.SpawnRate = 1000;
		}
		#endregion

		
		#region Private Fields

		/// <summary>
		/// Overlap result of the last Update, read by IsVisualActive.
		/// </summary>
		private bool _anyActorsOverlapping;
		/// <summary>
		/// Set once a trigger fires while actors overlap, so one overlap episode fires at most
		/// once. It clears only when no actor overlaps.
		/// </summary>
		private bool _hasJumped;
		/// <summary>
		/// Set while this object forwards to its targets, so a chain of tags that loops back here
		/// ends instead of forwarding again.
		/// </summary>
		private bool _isForwarding;
		#endregion

		#region Properties

		public string Tag { get; set; }
		public string TargetTag { get; set; }

		public bool IsActivated { get; set; }
		public Actor ActivatedBy { get; set; }

		public TriggerType TriggerType { get; set; }
		public TriggerMode TriggerMode { get; set; }
		public TriggerContainmentType ContainmentType { get; set; }
		public BoundingBox2D TriggerZone { get; set; }

		public string ActivationSound { get; set; }
		public string DeactivationSound { get; set; }
		
		public ActiveObjectVisual[] Visuals { get; set; }
		public ParticleEmitter ParticleEmitter { get; private set; }
		
		public Type ActorType { get; set; }
		#endregion

		#region Methods

		public virtual void Activate(Actor actor)
		{
			// Activation is forwarded to every ActiveObject whose Tag equals TargetTag, once around a
			// chain of tags that loops back.
			if (!string.IsNullOrEmpty(TargetTag) && !_isForwarding)
			{
				// Example: A targets B and B targets A. A forwards to B, B forwards back to A, and
				// A, already forwarding, only sets its own flag.
				_isForwarding = true;
				IEnumerable<ActiveObject> activeObjects = World.Actors.OfType<ActiveObject>();
				foreach(ActiveObject activeObject in activeObjects.Where(a => a.Tag == TargetTag))
					activeObject.Activate(actor);
				_isForwarding = false;
			}

			IsActivated = true;
			ActivatedBy = actor;
		}

		public virtual void Deactivate(Actor actor)
		{
			if (!string.IsNullOrEmpty(TargetTag) && !_isForwarding)
			{
				_isForwarding = true;
				IEnumerable<ActiveObject> activeObjects = World.Actors.OfType<ActiveObject>();
				foreach (ActiveObject activeObject in activeObjects.Where(a => a.Tag == TargetTag))
				{
					// Targets in AutoDeactivate mode stay on when the forwarding source is
					// deactivated.
					if (activeObject.TriggerMode != TriggerMode.AutoDeactivate)
						activeObject.Deactivate(actor);
				}
				_isForwarding = false;
			}

			IsActivated = false;
		}

		public virtual void Overlapping(Actor actor)
		{
		}

		public virtual bool IsAnimationStopped()
		{
			return false;
		}

		public override void Update(GameTime gameTime)
		{
			bool anyActorsOverlapping = false;
			foreach (Actor actor in World.Actors)
			{
				if (actor != null && actor != this)
				{
					// A null ActorType accepts every actor.
					if (ActorType == null || ActorType.IsInstanceOfType(actor))
					{
						// TriggerZone is relative to Body.Position. Contains tests only the
						// actor's position point, while Intersects tests its whole box.
						BoundingBox2D zone = TriggerZone + Body.Position;
						BoundingBox2D bb = actor.Body.BoundingBox + actor.Body.Position;

						// Zone type
						if (ContainmentType == TriggerContainmentType.Contains && zone.Contains(actor.Body.Position) ||
							ContainmentType == TriggerContainmentType.Intersects && zone.Intersects(bb))
						{
							anyActorsOverlapping = true;
							Overlapping(actor);

							// The box from last frame lets Jump triggers require a downward
							// crossing. The previous bottom must be above the zone top and the
							// current bottom at or below it, so walking in from the side does not
							// count.
							BoundingBox2D previousBB = actor.Body.BoundingBox + actor.Body.PreviousPosition;

							// Jump type
							if (TriggerType == TriggerType.Zone || (TriggerType == TriggerType.Jump && bb.Max.Y >= zone.Min.Y && previousBB.Max.Y < zone.Min.Y))
							{
								// Only the first qualifying actor of an overlap episode triggers.
								// Later actors, and the same actor on later frames, are ignored
								// until _hasJumped clears.
								if (!_hasJumped)
								{
									// Non-jump activation method
									if (TriggerMode == TriggerMode.WhileOverlapping || TriggerMode == TriggerMode.AutoDeactivate)
									{
										// AutoDeactivate activates like WhileOverlapping, but
										// nothing in Update turns it off again.
										if (!IsActivated)
											Activate(actor);
									}
									// Jump activation method
									else if(TriggerMode == TriggerMode.Toggle)
									{
										if (IsActivated)
											Deactivate(actor);
										else
											Activate(actor);
									}
								}

								_hasJumped = true;
							}
						}
					}
				}
			}

			// Only jump if actor stands on top of zone
			if (!anyActorsOverlapping)
				_hasJumped = false;

			// Deactivate when no object is hanging around
			if (TriggerMode == TriggerMode.WhileOverlapping && !anyActorsOverlapping && IsActivated)
				Deactivate(null);

			_anyActorsOverlapping = anyActorsOverlapping;

			// Visuals
			for(int v = 0; v < Visuals.Length; v++)
			{
				ActiveObjectVisual visual = Visuals[v];
				if (IsVisualActive(visual))
				{
					if (visual.Animation != null)
					{
						// The animation stops while deactivated if the visual asks for that, or
						// whenever the subclass reports it stopped.
						if (!IsActivated && visual.StopAnimationWhenDeactivated || IsAnimationStopped())
							visual.Animation.Stop();
						else
							visual.Animation.Play();
					}

					visual.Update(gameTime);

					// Set collision mask position
					if (visual.CollisionMask != null)
					{
						visual.CollisionMask.Position = Body.Position - Origin;
						visual.CollisionMask.IsEnabled = true;
					}
				}
				else
				{
					// Pause animation and collision check for invisble visuals
					if (visual.Animation != null)
					{
						// Hidden visuals restart from their first frame when shown again, and
						// their masks stop colliding.
						visual.Animation.Stop();
						visual.Animation.Reset();
					}

					if (visual.CollisionMask != null)
						visual.CollisionMask.IsEnabled = false;
				}
			}

			// ParticleEmitter
			if (ParticleEmitter.ParticleEffect != null)
			{
				ParticleEmitter.IsActive = IsParticleEmitterActivated();
				ParticleEmitter.Update(gameTime);
			}
		}

		public virtual bool IsParticleEmitterActivated()
		{
			return IsActivated;
		}

		public override void Draw(GameTime gameTime, Vector2 position)
		{
			Vector2 pos = Body.Position + position;
			// Truncated to whole pixels before drawing.
			pos.X = (int)pos.X;
			pos.Y = (int)pos.Y;

			// Visuals
			for (int v = 0; v < Visuals.Length; v++)
			{
				if (IsVisualActive(Visuals[v]))
					Visuals[v].Draw(gameTime, Game.SpriteBatch, pos, Origin, Body.Rotation);
			}
		}

		#region IsVisualActive

		/// <summary>
		/// A visual shows only when both filters pass: ActivationState against IsActivated, and
		/// OverlappingState against overlap. For Jump triggers, overlap means _hasJumped, so those
		/// visuals follow a landing rather than any touch.
		/// </summary>
		private bool IsVisualActive(ActiveObjectVisual visual)
		{
			if (TriggerType != TriggerType.Jump)
			{
				// ActivationState
				if (visual.ActivationState == ActivationState.All ||
					(IsActivated && visual.ActivationState == ActivationState.Activated) ||
					(!IsActivated && visual.ActivationState == ActivationState.Deactivated))
				{
					// OverlapState
					if (visual.OverlappingState == OverlappingState.All ||
						(_anyActorsOverlapping && visual.OverlappingState == OverlappingState.Overlapping) ||
						(!_anyActorsOverlapping && visual.OverlappingState == OverlappingState.NotOverlapping))
					{
						return true;
					}
				}
			}
			else
			{
				// ActivationState
				if (visual.ActivationState == ActivationState.All ||
					(IsActivated && visual.ActivationState == ActivationState.Activated) ||
					(!IsActivated && visual.ActivationState == ActivationState.Deactivated))
				{
					// OverlapState
					if (visual.OverlappingState == OverlappingState.All ||
						(_hasJumped && visual.OverlappingState == OverlappingState.Overlapping) ||
						(!_hasJumped && visual.OverlappingState == OverlappingState.NotOverlapping))
					{
						return true;
					}
				}
			}

			return false;
		}
		#endregion

		public virtual void ParseParameters(string parameters)
		{
			if (!string.IsNullOrEmpty(parameters))
			{
				// Example: "ActorType:Mutanimalz.GameObjects.Spikey;X" yields
				// Type.GetType("Mutanimalz.GameObjects.Spikey"). A name that does not resolve
				// gives null, which accepts every actor.
				string[] split = parameters.Split(';');
				string actorType = split.FirstOrDefault(s => s.StartsWith("ActorType:"));
				if (!string.IsNullOrEmpty(actorType))
					ActorType = Type.GetType(actorType.Replace("ActorType:", ""));
			}
		}
		#endregion
	}
}
