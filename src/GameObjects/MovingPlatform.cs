/*
 * Moves a platform along its key points. Update advances a timer in seconds, eases a position from
 * key point A toward B, holds for B's StayTime and then picks the next pair. UpdateCustomMovement
 * copies that position into the body. With UseOpenClose, Deactivate switches to Closing and keeps
 * it moving. Loop mode wraps the index; other modes bounce back and forth.
 */
using System;
using System.Xml.Linq;
using Bismuth.Framework;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Helpers;
using Bismuth.Framework.SceneFramework;
using Bismuth.Framework.Storyboarding;
using Microsoft.Xna.Framework;

namespace Mutanimalz.GameObjects
{
	public class MovingPlatform : ActiveObject
	{
		public KeyPoint[] KeyPoints { get; set; }
		public MovingPlatformMode Mode { get; set; }
		public MovingPlatformState State { get; private set; }
		public bool UseOpenClose { get; set; }
		public bool StopAnimationWhenNotMoving { get; set; }
		public bool IsBlocking { get; set; }
		
		private float _timer;
		private int _keyPointIndexA;
		private int _keyPointIndexB;

		/// <summary>
		/// True at start so the first Update picks the first pair: A becomes 0 and B the next
		/// index.
		/// </summary>
		private bool _needNextKeyPointIndex = true;
		
		internal Vector2 _position;
		
		protected bool _isReturning;
		
		private bool _isAnimationStopped;

		public MovingPlatform(MutanimalzGame game) : base(game)
		{
		}
		
		public override void Activate(Actor actor)
		{
			State = MovingPlatformState.Opening;
			
			base.Activate(actor);
		}
		
		public override void Deactivate(Actor actor)
		{
			if (UseOpenClose)
			{
				State = MovingPlatformState.Closing;
				
				// Activates rather than deactivates, so the platform keeps moving until Update
				// reaches a Close key point while closing.
				base.Activate(actor);

				return;
			}
			
			base.Deactivate(actor);
		}

		#region Update

		/// <summary>
		/// With 4 key points outside Loop, forward from 3 gives 4, which becomes 2 and starts
		/// returning; returning from 0 gives -1, which becomes 1 and goes forward again. With one
		/// key point the index stays on 0.
		/// </summary>
		protected virtual int GetNextKeyPointIndex(int keyPointIndex)
		{
			if (_isReturning)
			{
				keyPointIndex--;
			}
			else
			{
				keyPointIndex++;
			}

			if (keyPointIndex >= KeyPoints.Length)
			{
				if (Mode == MovingPlatformMode.Loop)
				{
					keyPointIndex -= KeyPoints.Length;
				}
				else
				{
					keyPointIndex -= KeyPoints.Length > 1 ? 2 : 1;
					
					_isReturning = true;
				}
			}
			else if (keyPointIndex < 0)
			{
				if (Mode == MovingPlatformMode.Loop)
				{
					keyPointIndex += KeyPoints.Length;
				}
				else
				{
					keyPointIndex += KeyPoints.Length > 1 ? 2 : 1;
					
					_isReturning = false;
				}
			}
			
			return keyPointIndex;
		}
		
		public override void Update(GameTime gameTime)
		{
			_isAnimationStopped = false;
			
			if (_needNextKeyPointIndex)
			{
				_keyPointIndexA = _keyPointIndexB;
				_keyPointIndexB = GetNextKeyPointIndex(_keyPointIndexB);
				
				_needNextKeyPointIndex = false;
			}
			
			if (IsActivated)
			{
				// Milliseconds are turned into seconds, so MoveTime and StayTime are read as
				// seconds.
				_timer += (float)gameTime.ElapsedGameTime.TotalMilliseconds * 0.001f;
				
				KeyPoint previousKeyPoint = KeyPoints[_keyPointIndexA];
				KeyPoint nextKeyPoint = KeyPoints[_keyPointIndexB];
				
				// A segment's time is stored on its higher-index key point, which is A when
				// returning and B when going forward.
				float duration = _isReturning ? previousKeyPoint.MoveTime : nextKeyPoint.MoveTime;
				float pauseDuration = nextKeyPoint.StayTime;
				
				float rest = duration - _timer;

				if (_isReturning)
				{
					float oldRatio = 0;
					
					if (rest > 0)
					{
						// rest counts down from duration to 0, so the curve runs in reverse; once
						// rest is not positive the ratio stays 0 and the position sits on B.
						oldRatio = previousKeyPoint.EasingFunction.Ease(rest, 0, 1, duration);
					}
					
					_position = previousKeyPoint.Position * oldRatio + nextKeyPoint.Position * (1 - oldRatio);
				}
				else
				{
					float newRatio = 1;
					
					if (_timer < duration)
					{
						newRatio = nextKeyPoint.EasingFunction.Ease(_timer, 0, 1, duration);
					}

					_position = previousKeyPoint.Position * (1 - newRatio) + nextKeyPoint.Position * newRatio;
				}
				
				if (StopAnimationWhenNotMoving)
				{
					_isAnimationStopped = _timer > duration && _timer < duration + pauseDuration;
				}

				// After both move and stay time, an Open point while opening, a Close point while
				// closing, or any Stop point deactivates the platform. The next pair is still
				// requested, and time past the limit is dropped when the timer resets.
				if (_timer > duration + pauseDuration)
				{
					if (nextKeyPoint.Type == KeyPointType.Open && State == MovingPlatformState.Opening)
					{
						base.Deactivate(null);
					}
					
					if (nextKeyPoint.Type == KeyPointType.Close && State == MovingPlatformState.Closing)
					{
						base.Deactivate(null);
					}
					
					if (nextKeyPoint.Type == KeyPointType.Stop)
					{
						base.Deactivate(null);
					}
					
					_needNextKeyPointIndex = true;
					
					_timer = 0;
				}
			}
			
			base.Update(gameTime);
		}
		
		public override bool IsAnimationStopped()
		{
			return _isAnimationStopped;
		}
		
		public void UpdateCustomMovement(GameTime gameTime)
		{
			Body.PreviousPosition = Body.Position;
			
			// Adds 0.5 before truncating to snap to whole pixels, e.g. 10.6 becomes 11.
			Body.Position.X = (int)(_position.X + 0.5f);
			Body.Position.Y = (int)(_position.Y + 0.5f);
		}
		
		#endregion
	}
}
