/*
 * Routes named animation events from animator components to handler methods found by reflection.
 * AnimationEventListenerComponent hooks its OnAnimationEvent into each BaseAnimatorComponent on
 * its game object when activated, tracks animators added or removed later, and unhooks them when
 * deactivated. An event whose name starts with the receiver name plus an underscore calls the
 * non-public instance method named by the rest of the string, but only if that method has
 * AnimationEventHandler. ActionAnimationManagerComponent parses its Action event's argument and
 * passes it on to subscribed listeners by method name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Game.AI.Extensions;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
	[ComponentAttribute("Minifig/Animation/ActionAnimationManagerComponent", false)]
	public class ActionAnimationManagerComponent : AnimationEventListenerComponent
    {
        private List<IMinifigAnimationListener> mAnimationListeners = new List<IMinifigAnimationListener>();

        public ActionAnimationManagerComponent()
        {
            // Replaces the type-name default, so events must be named like "ActionManager_Action"
            // to reach the Action handler below.
            AnimationReceiver = "ActionManager";
        }

        #region IMinifigAnimationListener Related Code
        public bool Subscribe(IMinifigAnimationListener listener)
        {
            // Rejects null and duplicate listeners, returning false so callers can tell nothing
            // was added.
            if (!mAnimationListeners.Contains(listener) && listener != null)
            {
                mAnimationListeners.Add(listener);
                return true;
            }

            return false;
        }

        public bool Unsubscribe(IMinifigAnimationListener listener)
        {
            return mAnimationListeners.Remove(listener);
        }
        #endregion

        [AnimationEventHandler]
        void Action(List<string> args)
        {
            // Only a single argument split by '|' into exactly four parts is acted on; any other
            // shape is ignored silently.
            if (args != null && args.Count == 1)
            {
                var components = args[0].Split(new [] { '|' });
                if (components.Length == 4)
                {
                    var actionName = components[0];
                    var subscriberName = components[1];
                    var effectName = components[2];
                    // The flag must be an integer string: "0" gives false, any other number gives
                    // true, and text like "true" makes Convert.ToInt32 throw FormatException.
                    var asGroup = Convert.ToBoolean(Convert.ToInt32(components[3]));

                    // Example: "Hit|Hero|Spark|1" calls OnAnimationEventHit("Hero", "Spark", true)
                    // on each listener that has a public method of that name.
                    var callbackMethodName = "OnAnimationEvent" + actionName;
                    foreach (var subscriber in mAnimationListeners)
                    {
                        var subscriberType = subscriber.GetType();
                        var subscriberMethod = subscriberType.GetMethod(callbackMethodName);
                        if (subscriberMethod != null)
                        {
                            var subscriberMethodParams = subscriberMethod.GetParameters();
                            // Three-parameter methods receive the parsed values and parameterless
                            // ones are called bare; any other parameter count is skipped, and
                            // mismatched parameter types make Invoke throw.
                            if (subscriberMethodParams.Length == 3)
                            {
                                subscriberMethod.Invoke(subscriber, new object[] { subscriberName, effectName, asGroup });
                            }
                            else if (!subscriberMethodParams.Any())
                            {
                                subscriberMethod.Invoke(subscriber, null);
                            }
                        }
                    }
                }
            }
        }
	}

	public abstract class AnimationEventListenerComponent : GameComponent
    {
        protected string AnimationReceiver { get; set; }

        #region Logging
        protected bool EnableLogging { get; set; } = false;
        protected bool EnableWarnings { get; set; } = true;
        protected bool EnableErrors { get; set; } = true;
        #endregion

        [AttributeUsage(AttributeTargets.Method)]
		protected class AnimationEventHandlerAttribute : Attribute { }

		List<BaseAnimatorComponent> mRegisteredAnimators = new List<BaseAnimatorComponent>();

		protected AnimationEventListenerComponent()
        {
            // Defaults the event-name prefix to the concrete class name; a derived constructor
            // runs after this one and can replace it.
            AnimationReceiver = GetType().Name;
		}

		public override void OnActivate()
        {
            var components = GameObject.AllComponents.OfType<BaseAnimatorComponent>();
            components.ForEach(c => RegisterAnimator(c));

            // Keeps registration in step with animator components reported as added or removed
            // after activation.
            GameObject.AnyChildComponentAdded += GameObject_AnyChildComponentAdded;
            GameObject.AnyChildComponentRemoved += GameObject_AnyChildComponentRemoved;
        }

		public override void OnDeactivate()
        {
            var components = GameObject.AllComponents.OfType<BaseAnimatorComponent>();
            components.ForEach(c => DeregisterAnimator(c));

            // Detaches animators still registered but no longer in AllComponents; a copy is walked
            // because DeregisterAnimator removes items from mRegisteredAnimators.
            if (mRegisteredAnimators.Any())
            {
                var copy = new List<BaseAnimatorComponent>(mRegisteredAnimators);
                copy.ForEach(a => DeregisterAnimator(a));
            }
        }

        void GameObject_AnyChildComponentRemoved(object sender, ComponentListItemArgs e)
        {
            if (e.Component is BaseAnimatorComponent)
            {
                DeregisterAnimator((BaseAnimatorComponent)e.Component);
            }
        }

        void GameObject_AnyChildComponentAdded(object sender, ComponentListItemArgs e)
        {
            if (e.Component is BaseAnimatorComponent)
            {
                RegisterAnimator((BaseAnimatorComponent)e.Component);
            }
        }

		public void RegisterAnimator(BaseAnimatorComponent animator)
        {
			if (animator != null)
            {
				// Prevents attaching the handler twice, which would deliver each event twice.
				if (!mRegisteredAnimators.Contains(animator))
                {
					animator.EventHandlers += this.OnAnimationEvent;
                    mRegisteredAnimators.Add(animator);
                }
            }
            else
            {
                this.CError(String.Format("'{0}' attempted to attach to an invalid animator!", GetType().Name));
            }
        }

		public void DeregisterAnimator(BaseAnimatorComponent animator)
        {
			if (animator != null)
            {
				if (mRegisteredAnimators.Contains(animator))
                {
					animator.EventHandlers -= this.OnAnimationEvent;
                    mRegisteredAnimators.Remove(animator);
                }
            }
            else
            {
                this.CError(String.Format("'{0}' attempted to detach from an invalid animator!", GetType().Name));
            }
        }

		public virtual void OnAnimationEvent(object sender, AnimatorEventArgs e)
        {
            var senderPrefix = AnimationReceiver + "_";
            if (e.Name.StartsWith(senderPrefix))
            {
                var callbackName = e.Name.Substring(senderPrefix.Length);
                CLog(e.Name);

                // Only non-public instance methods are searched, so a public handler is reported
                // as unsupported even if it has the attribute.
                var callbackMethod = this.GetType().GetMethod(callbackName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                if (callbackMethod?.GetCustomAttribute<AnimationEventHandlerAttribute>() != null)
                {
                    // The whole argument list is passed as one value, so a handler needs exactly
                    // one parameter that accepts e.Arguments.
                    callbackMethod.Invoke(this, new [] { e.Arguments });
                }
                else
                {
                    this.CError(String.Format("Operation is not supported by '{0}'", GetType().Name));
                }
            }
        }

        #region Logging
        protected void CLogArgs(List<string> args)
        {
            if (EnableLogging)
            {
                args?.ForEach(a => { });
            }
        }

        protected void CLog(string str)
        {
            if (EnableLogging)
            {
            }
        }

        protected void CWarn(string str)
        {
            if (EnableWarnings)
            {
            }
        }

        protected void CError(string str)
        {
            if (EnableErrors)
            {
            }
        }
        #endregion
    }
}
