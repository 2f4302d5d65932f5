/*
 * Holds the component's option bits in Flags and its lifecycle bits in status, along with its
 * change notifications. The Flags setter and NotifySet compare before writing, so Changed and
 * PropertyChanged fire only on a real change. SetStatus raises OnStatusChanged on every call.
 * OnPropertyChanged sends a property edit to both PropertyChanged and Changed. AwaitPredicate
 * listens on PropertyChanged until a named member passes a test.
 */
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	partial class Component
	{
		public delegate void PropertyChangedDelegate(Component sender, string propertyName);

		public event PropertyChangedDelegate PropertyChanged;

		protected virtual void OnChanged()
			=> Changed?.Invoke(this, EventArgs.Empty);

		#region Events

		public event EventHandler Changed;

		#endregion

		#region Editors

		public void CreateEditors()
		{
			OnQueryCreateEditors();
		}

		protected virtual void OnQueryCreateEditors() { }
		#endregion

		#region IVolatileObject
		/// <summary>
		/// Backing delegate for the explicitly implemented ReferenceChanged event.
		/// </summary>
		private ValueChangedEventHandler<object> referenceChanged;

		event ValueChangedEventHandler<object> IVolatileObject.ReferenceChanged
		{
			add { referenceChanged += value; }
			remove { referenceChanged -= value; }
		}

		void IVolatileObject.OnReferenceChanged(object newReference)
		{
			referenceChanged?.Invoke(this, new ValueChangedEventArgs<object>(this, newReference));
		} 	
		#endregion

		#region Flags

		[Flags]
		public enum FlagsType : byte
		{
			EditorOnly = 1 << 0,
			CanSave = 1 << 1,
			UpdateOnLoad = 1 << 2,
			/// <summary>
			/// Will be updated even when the world is paused
			/// </summary>
			UpdateOnPause = 1 << 3,
			/// <summary>
			/// Components without dependencies defined,
			/// can be considered unordered.
			/// </summary>
			/// <remarks>
			/// It is an optimization for component sorting.
			/// </remarks>
			Unordered = 1 << 4,
		}

		private FlagsType flags;

		[Browsable(false)]
		[TemplateIgnore(false)]
		public FlagsType Flags
		{
			get { return flags; }
			set
			{
				// An equal assignment is ignored, so Changed is not raised.
				if (flags != value)
				{
					flags = value;
					OnChanged();
				}
			}
		}

		public void SetFlag(FlagsType flag, bool value)
		{
			if (value)
				Flags |= flag;
			else
				Flags &= (FlagsType)~(byte)flag;
		}

		public bool GetFlag(FlagsType flag)
			=> (Flags & flag) != 0;

		[TemplateIgnore(true)]
		[Browsable(false)]
		public bool CanSave
		{
			get { return GetFlag(FlagsType.CanSave); }
			set { SetFlag(FlagsType.CanSave, value); }
		}

		[TemplateIgnore(true)]
		[Browsable(false)]
		public bool UpdateOnLoad
		{
			get { return GetFlag(FlagsType.UpdateOnLoad); }
			set { SetFlag(FlagsType.UpdateOnLoad, value); }
		}

		[TemplateIgnore(true)]
		[Browsable(false)]
		public bool UpdateOnPause
		{
			get { return GetFlag(FlagsType.UpdateOnPause); }
			set { SetFlag(FlagsType.UpdateOnPause, value); }
		}

		#endregion

		#region Status flags

		private StatusFlags status;

		public void SetStatus(StatusFlags flag, bool value)
		{
			// The snapshot lets handlers compare old and new bits; the event fires even if the bit
			// already had the requested value.
			var oldFlags = status;

			if (value)
				status |= flag;
			else
				status &= (StatusFlags)~(byte)flag;

			OnStatusChanged?.Invoke(this, new StatusChangedArgs() { OldFlags = oldFlags, NewFlags = status });
		}

		public bool GetStatus(StatusFlags flag)
			=> (status & flag) != 0;

		#endregion

		#region Properties changed

		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, propertyName);
			OnChanged();
		}

		/// <summary>
		/// Returns true only when the field was written and notifications were raised; name
		/// defaults to the calling property.
		/// </summary>
		protected bool NotifySet<T>(ref T field, T value, [CallerMemberName] string name = null)
		{
			// Uses the default comparer for T, so value types compare by value and reference types
			// by Equals.
			if (!EqualityComparer<T>.Default.Equals(value, field))
			{
				field = value;
				OnPropertyChanged(name);
				return true;
			}
			return false;
		}

		private bool CheckPredicate<T>(string name, Predicate<T> predicate)
		{
			// Finds the member by name on the runtime type, static members included; an unknown
			// name throws.
			var mi = MoreReflection.GetFieldOrProperty(this.GetType(), name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static);
			if (mi == null)
			{
				throw new InvalidOperationException("Property doesn't exist");
			}
			if (mi.GetType().IsAssignableFrom(typeof(T)))
			{
				throw new InvalidOperationException("Property doesn't have a matching type");
			}
			var prop = (T)mi.GetValue(this);
			return predicate(prop);
		}

		public async Task AwaitPredicate<T>(string name, Predicate<T> predicate, CancellationToken ct)
		{
			// If the predicate already holds, returns at once without subscribing.
			if (CheckPredicate(name, predicate))
				return;

			var tcs = new TaskCompletionSource<bool>();

			// Re-evaluates only for notifications about the awaited name; other property changes
			// are ignored.
			var check = new PropertyChangedDelegate((sender, propertyName) =>
			{
				if (propertyName == name)
				{
					if (CheckPredicate(name, predicate))
						tcs.TrySetResult(true);
				}
			});

			try
			{
				this.PropertyChanged += check;
				// Links the caller's token with the component's own token, so the wait also ends
				// once the component is destroyed.
				using (var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(ct, CancellationToken))
				using (linkedTokenSource.Token.Register(() => tcs.TrySetCanceled()))
				{
					await tcs.Task;
					// Throws if cancellation arrived after the predicate had already matched.
					linkedTokenSource.Token.ThrowIfCancellationRequested();
				}
			}
			finally
			{
				// The handler is removed however the wait ends: success, cancellation or
				// exception.
				this.PropertyChanged -= check;
			}
		}

		/// <summary>
		/// The value argument is not used; only the member name is passed on.
		/// </summary>
		protected void Notify<T>(T value, [CallerMemberName] string name = null)
			=> OnPropertyChanged(name);

		#endregion				
	}
}
