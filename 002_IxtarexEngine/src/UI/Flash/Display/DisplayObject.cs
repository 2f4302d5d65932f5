/*
 * Base node of a display tree that holds each object's local transform, colour, visibility,
 * bounds, mask and filters, and works out its world matrix through its ancestors. The local
 * transform is built lazily from translation, rotation (kept in radians, shown in degrees), scale
 * and an optional pivot. World matrices live in MatrixCache values whose version numbers let a
 * child see that an ancestor moved. Setters only mark state dirty and call InvalidateCache, which
 * climbs through every Parent, so bounds, bitmap caches and matrices are rebuilt on the next read.
 * Drawing is split between Display, which takes a parent matrix, updates world matrices and queues
 * DisplayCallback entries, and DisplayRender, which acts on each DisplayParams mode with a real
 * render handle through FlashEngine. Stage membership drives AddedToStage and RemovedFromStage and
 * the per-frame Advance registration, and a name-to-token table backs the IFastAccess getters and
 * setters.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// 	<para><code>DisplayObject</code> is an <see cref="EventDispatcher" /> with the following extra properties: </para>
	/// 	<list type="bullet">
	/// 		<item>
	/// 			<description>Visibility and Alpha</description>
	/// 		</item>
	/// 		<item>
	/// 			<description>Transform properties ( absolute and local position, scale, skew )</description>
	/// 		</item>
	/// 		<item>
	/// 			<description>Access to parent and child objects as well as the root of the display tree</description>
	/// 		</item>
	/// 	</list>
	/// 	<para>
	/// 		<example>
	/// 			<code>DisplayObject</code> instances are organized in a tree structure which is controlled
	/// 			by the depths of the objects ( the depths specify the stacking order of children at the current level )
	/// 		</example>
	/// 	</para>
	/// </summary>
	[FastAccess]
	public abstract class DisplayObject : EventDispatcher, ITemplatable, IFastAccess
	{
		/// <summary>
		/// Per-type memo of whether a subclass overrides Advance, filled lazily by the constructor.
		/// ConcurrentDictionary lets constructors on different threads share it; under a race
		/// GetOrAdd may run the factory more than once but keeps a single stored answer per type.
		/// </summary>
		static ConcurrentDictionary<Type, bool> implementsAdvanceCache = new ConcurrentDictionary<Type, bool>();

		static bool AddToImplementsAdvanceCache(Type type)
		{
			// GetMethod finds the public Advance visible on the runtime type, which is the
			// most-derived override.
			MethodInfo info = type.GetMethod("Advance");

			// GetBaseDefinition walks back to the first virtual declaration,
			// DisplayObject.Advance. If the found method is declared on another type, some
			// subclass overrides it; a subclass without an override gets DisplayObject for both,
			// so the result is false.
			return info != null && info.GetBaseDefinition().DeclaringType != info.DeclaringType;
		}

		[Flags]
		public enum FlagsType : byte
		{
			/// <summary>
			/// The value is 1 &lt;&lt; 1 = 2. The flags field starts with this bit set, so new
			/// objects are savable until it is cleared.
			/// </summary>
			CanSave = 1 << 1,
		}

		public ClassType ClassType
		{
			get
			{
				// A new ClassType is built from the runtime type on every read.
				return new ClassType(GetType());
			}
		}

		private DisplayObjectContainer parent;
		public DisplayObjectContainer Parent
		{
			get
			{ return parent; }
			internal set
			{
				// All three matrix caches are marked dirty, so the next GetAbsoluteMatrixCache
				// rebuilds against the new ancestor chain even when the new parent's VersionID
				// happens to equal the one recorded for the old parent.
				parentWorldMatrixCache.Invalidate();
				worldMatrixCache.Invalidate();
				worldMatrixInverseCache.Invalidate();
				parent = value;
			}
		}

		//<Matrix>
		private class PositionParams
		{
			/// <summary>
			/// Rotation is held in radians; the public rotation properties convert to and from
			/// degrees.
			/// </summary>
			public Vector3 Rotation;
			public Vector3 Translation;
			/// <summary>
			/// Unit scale together with zero rotation and translation matches the Identity value of
			/// the matrix field, which is why matrixIsDirty can start false.
			/// </summary>
			public Vector3 Scale = new Vector3(1, 1, 1);
		}

		/// <summary>
		/// Cached local matrix; it is only current while matrixIsDirty is false, and the Matrix
		/// getter rebuilds it otherwise.
		/// </summary>
		private Matrix matrix = Matrix.Identity;

		[Browsable(false)]
		public Matrix Matrix
		{
			get
			{
				if (matrixIsDirty)
				{
					// Scale, rotation and translation are composed by the math library in one
					// step.
					matrix = Matrix.ScaleRotationTranslationMatrix(posParams.Scale, posParams.Rotation, posParams.Translation);
					if (pivotType != PivotType.None)
					{
						// The pivot is always turned into local pixel coordinates here, whichever
						// form was stored, and it uses the current LocalBounds.
						Vector3 pivot = new Vector3(GetPivot(PivotType.Pixel), 0);
						// Wrapping the matrix between a move by minus the pivot and a move back by
						// the pivot makes scale and rotation act around the pivot point instead of
						// the local origin. With no pivot the plain composition is kept.
						matrix = Matrix.TranslationMatrix(-pivot) * matrix * Matrix.TranslationMatrix(pivot);
					}
					matrixIsDirty = false;
				}

				return matrix;
			}

			set
			{
				// The assigned matrix is split back into scale, rotation and translation, so later
				// reads of X, ScaleX, RotationZ and the like agree with it.
				value.ToParams(out posParams.Scale, out posParams.Rotation, out posParams.Translation);
				matrix = value;

				worldMatrixCache.Invalidate();
				// The matrix is stored exactly as given. Clearing the pivot stops a pivot from
				// being applied again if the matrix is later rebuilt from the split parameters.
				pivotType = PivotType.None;
				InvalidateCache();
			}
		}

		PositionParams posParams = new PositionParams();
		//</Matrix>

		//<Color transform>
		private ColorTransform colorTransform = ColorTransform.Identity;
		[Category("Color Effect")]
		public ColorTransform ColorTransform
		{
			get
			{ return colorTransform; }

			set
			{
				colorTransform = value;
				// Colour changes propagate invalidation up through every ancestor, as all the
				// transform setters do.
				InvalidateCache();
			}
		}
		//</Color transform>

		public bool IsDisposed
		{
			get;
			private set;
		}

		private Stage stage;

		private MatrixCache worldMatrixCache = MatrixCache.Default();
		private MatrixCache parentWorldMatrixCache = MatrixCache.Default();
		private MatrixCache worldMatrixInverseCache = MatrixCache.Default();
		/// <summary>
		/// This starts false; the constructor sets Visible to true through the setter so its
		/// invalidation runs.
		/// </summary>
		private bool visible;

		/// <summary>
		/// An empty array rather than null, so Display and DisplayRender can test Length without a
		/// null check.
		/// </summary>
		protected Filters.Filter[] filters = new Filters.Filter[0];

		/// <summary>
		/// Position of this object among its siblings, read level by level by
		/// DisplayObjectOrderComparer; it stays -1 until assigned.
		/// </summary>
		internal int cachedIndex = -1;

		public Stage Stage
		{
			get
			{ return stage; }

			internal set
			{
				// Assigning the same stage again does nothing, so AddedToStage and
				// RemovedFromStage fire only on a real change.
				if (!object.ReferenceEquals(value, stage))
				{
					SetStage(value);
				}
			}
		}

		public event EventHandler AddedToStage;
		public event EventHandler RemovedFromStage;

		/// <summary>
		/// Delegate behind the EnterFrame event, which Advance invokes. The field is internal, so
		/// its handlers can also be read or replaced through the fast-access token.
		/// </summary>
		internal EventHandler internalEnterFrame;
		public event EventHandler EnterFrame
		{
			add
			{
				internalEnterFrame += value;
				// Any subscription asks for per-frame Advance; whether that actually happens also
				// depends on ImplementsAdvance and on the object being on a stage (see
				// UpdateAdvancing).
				NeedsAdvance = true;
			}

			remove
			{
				internalEnterFrame -= value;
				// NeedsAdvance is dropped once the last handler is removed, even if it had been
				// set to true directly.
				NeedsAdvance = internalEnterFrame != null;
			}
		}

		//<Properties>

		public int ID
		{
			get;
			internal set;
		}

		public int Depth
		{

			get;
			internal set;
		}

		public int ClipDepth
		{
			get;
			internal set;
		}

		[Category("000.Component")]
		public string Name
		{
			get;
			set;
		}

		[Category("Display")]
		public float Alpha
		{
			// Alpha lives inside the colour transform, so setting ColorTransform also replaces
			// Alpha.
			get
			{ return colorTransform.Alpha; }

			set
			{
				colorTransform.Alpha = value;
				InvalidateCache();
			}
		}

		[Category("Display")]
		public float AbsoluteAlpha
		{
			get
			{
				// Product of the colour transforms from this object up to the root, so a child
				// with Alpha 0.5 under a parent with Alpha 0.5 reads 0.25 here, assuming the
				// ColorTransform product multiplies alphas.
				return GetAbsoluteColorTransform().Alpha;
			}
		}

		[Category("Display")]
		public bool Visible
		{

			get
			{ return visible; }

			set
			{
				// Setting the current value again skips all invalidation work.
				if (value != visible)
				{
					visible = value;
					InvalidateCache();

					// Toggling visibility also marks the local matrix and the world cache dirty,
					// so matrices are rebuilt on the next read.
					matrixIsDirty = true;
					worldMatrixCache.Invalidate();
				}
			}
		}

		[Category("Display")]
		public bool AbsoluteVisible
		{
			get
			{
				return GetAbsoluteVisible();
			}
		}

		[Browsable(false)]
		public virtual float Width
		{

			get
			{ return LocalBounds.Width * System.Math.Abs(ScaleX); }

			set
			{
				// The check uses the current width, so LocalBounds.Width is non-zero for the
				// division below. An object whose bounds or ScaleX are zero ignores the
				// assignment.
				if (Width > 0)
				{
					// For example, bounds 40 wide and a requested width of 100 give ScaleX 2.5. A
					// negative ScaleX becomes positive when the requested value is positive.
					ScaleX = value / LocalBounds.Width;
				}
			}
		}

		[Browsable(false)]
		public virtual float Height
		{

			get
			{ return LocalBounds.Height * System.Math.Abs(ScaleY); }

			set
			{
				// Same rule as Width: the assignment is ignored while the current height is zero.
				if (Height > 0)
				{
					ScaleY = value / LocalBounds.Height;
				}
			}

		}

		[Category("Size")]
		public Vector2 Size
		{
			get
			{ return new Vector2(Width, Height); }

			set
			{
				// Width is applied before Height, and each follows its own zero-size guard.
				Width = value.X;
				Height = value.Y;
			}
		}

		[Browsable(false)]
		public float X
		{
			get
			{ return posParams.Translation[0]; }

			set
			{
				// Each transform setter follows the same pattern: change one component of
				// posParams, invalidate caches up the tree, mark the local matrix dirty and mark
				// this world matrix dirty.
				posParams.Translation[0] = value;
				InvalidateCache();

				matrixIsDirty = true;
				worldMatrixCache.Invalidate();
			}
		}

		[Browsable(false)]
		public float Y
		{

			get
			{ return posParams.Translation[1]; }

			set
			{
				posParams.Translation[1] = value;
				InvalidateCache();

				matrixIsDirty = true;
				worldMatrixCache.Invalidate();
			}
		}

		[Browsable(false)]
		public float Z
		{

			get
			{ return posParams.Translation[2]; }

			set
			{
				posParams.Translation[2] = value;
				InvalidateCache();

				matrixIsDirty = true;
				worldMatrixCache.Invalidate();
			}
		}

		[Browsable(false)]
		public float ScaleX
		{

			get
			{ return posParams.Scale[0]; }

			set
			{
				posParams.Scale[0] = value;
				InvalidateCache();

				matrixIsDirty = true;
				worldMatrixCache.Invalidate();
			}
		}

		[Browsable(false)]
		public float ScaleY
		{

			get
			{ return posParams.Scale[1]; }

			set
			{
				posParams.Scale[1] = value;

				InvalidateCache();

				matrixIsDirty = true;
				worldMatrixCache.Invalidate();
			}
		}

		[Browsable(false)]
		public float ScaleZ
		{
			get
			{ return posParams.Scale[2]; }

			set
			{
				posParams.Scale[2] = value;

				InvalidateCache();

				matrixIsDirty = true;
				worldMatrixCache.Invalidate();
			}
		}

		[Browsable(false)]
		public float RotationX
		{
			// Stored in radians and returned in degrees, so a value written here reads back with
			// only conversion rounding.
			get
			{ return Matrix.Rad2Deg(posParams.Rotation[0]); }

			set
			{
				posParams.Rotation[0] = Matrix.Deg2Rad(value);

				InvalidateCache();

				matrixIsDirty = true;
				worldMatrixCache.Invalidate();
			}
		}

		[Browsable(false)]
		public float RotationY
		{

			get
			{ return Matrix.Rad2Deg(posParams.Rotation[1]); }

			set
			{
				posParams.Rotation[1] = Matrix.Deg2Rad(value);

				InvalidateCache();

				matrixIsDirty = true;
				worldMatrixCache.Invalidate();
			}
		}

		[Browsable(false)]
		public float RotationZ
		{

			get
			{ return Matrix.Rad2Deg(posParams.Rotation[2]); }

			set
			{
				posParams.Rotation[2] = Matrix.Deg2Rad(value);
				InvalidateCache();

				matrixIsDirty = true;
				worldMatrixCache.Invalidate();
			}
		}

		[Category("Transform")]
		public Vector3 Translation
		{

			get
			{ return posParams.Translation; }

			set
			{
				// Replaces the whole vector at once, with the same invalidation as the single-axis
				// setters.
				posParams.Translation = value;
				InvalidateCache();

				matrixIsDirty = true;
				worldMatrixCache.Invalidate();
			}
		}

		[Category("Transform")]
		public Vector3 Scale
		{

			get
			{ return posParams.Scale; }

			set
			{
				posParams.Scale = value;

				InvalidateCache();

				matrixIsDirty = true;
				worldMatrixCache.Invalidate();
			}
		}

		[Category("Transform")]
		public Vector3 Rotation
		{

			// Converts all three stored radian angles to degrees together.
			get
			{ return Matrix.Rad2Deg(posParams.Rotation); }

			set
			{
				posParams.Rotation = Matrix.Deg2Rad(value);
				InvalidateCache();

				matrixIsDirty = true;
				worldMatrixCache.Invalidate();
			}
		}

		[Category("Transform")]
		public Vector2 Pivot
		{
			get
			{
				// Pixel form, in local coordinates; if the pivot was set in normalized form it is
				// converted using the current LocalBounds.
				return GetPivot(PivotType.Pixel);
			}

			set
			{
				InvalidateCache();
				// Setting a pixel pivot replaces any normalized pivot, because only one pivot
				// value and one pivotType are kept.
				pivot = value;
				pivotType = PivotType.Pixel;

				matrixIsDirty = true;
				worldMatrixCache.Invalidate();
			}
		}

		[Category("Transform")]
		public Vector2 NormalizedPivot
		{
			get
			{
				return GetPivot(PivotType.Normalized);
			}

			set
			{
				InvalidateCache();
				// Stored as fractions of LocalBounds: (0.5, 0.5) is the centre of the bounds,
				// whatever their size when the matrix is rebuilt.
				pivot = value;
				pivotType = PivotType.Normalized;

				matrixIsDirty = true;
				worldMatrixCache.Invalidate();
			}
		}

		[Category("AbsoluteTransform")]
		[Browsable(false)]
		public Vector3 AbsoluteTranslation
		{
			get
			{
				// Decomposed from the full absolute matrix each time, so ancestors' transforms are
				// included.
				return GetAbsoluteMatrix().GetTranslation();
			}
		}

		[Category("AbsoluteTransform")]
		[Browsable(false)]
		public Vector3 AbsoluteScale
		{
			get
			{
				return GetAbsoluteMatrix().GetScale();
			}
		}
		[Category("AbsoluteTransform")]
		[Browsable(false)]
		public Vector3 AbsoluteRotation
		{
			get
			{
				return Matrix.Rad2Deg(GetAbsoluteMatrix().GetRotation());
			}
		}

		[Category("Display")]
		public Rectangle LocalViewport
		{
			get
			{
				// An object off the stage has no viewport and gets an empty rectangle.
				if (Stage == null)
				{
					return new Rectangle();
				}
				// The stage's global viewport is mapped into this object's local space through the
				// inverse of its absolute matrix.
				return GlobalToLocal(Stage.GlobalViewport);
			}
		}

		DisplayObject mask;
		[Category("Display")]
		public DisplayObject Mask
		{
			get
			{ return mask; }

			set
			{
				// SetMask keeps the isMask flags of both the old and the new mask in step.
				SetMask(value);
			}
		}

		[Category("Display")]
		public bool CacheAsBitmap
		{
			// UpdateBitmapCache clears this briefly while it draws into the bitmap and then sets
			// it again.
			get;

			set;
		}

		[Category("Display")]
		public BlendMode BlendMode
		{
			get;

			set;
		}

		[Browsable(false)]
		[Category("Filters")]
		[AllowNull(false)]
		public virtual Filters.Filter[] Filters
		{
			// Both accessors clone the array, so callers can't change the stored array's elements.
			// Array.Clone is shallow, so the Filter objects themselves are still shared.
			get
			{ return (Filters.Filter[])filters.Clone(); }

			set
			{
				// A null assignment fails at Clone; the AllowNull(false) attribute marks null as
				// not allowed.
				filters = (Filters.Filter[])value.Clone();
			}
		}

		//</Properties>

		//<Flags>
		public void SetFlag(FlagsType flag, bool value)
		{
			if (value)
			{
				// OR sets the bit, and AND with the complement clears it, leaving other bits as
				// they are.
				flags |= flag;
			}
			else
			{
				flags &= ~flag;
			}
		}

		public bool GetFlag(FlagsType flag)
		{
			// True when any bit of the given flag is set.
			return (flags & flag) != 0;
		}

		private FlagsType flags = FlagsType.CanSave;

		[TemplateIgnore]
		[Browsable(false)]
		public bool CanSave
		{
			get
			{
				return GetFlag(FlagsType.CanSave);
			}

			set
			{
				SetFlag(FlagsType.CanSave, value);
			}
		}

		//</Flags>

		//<Helpers>

		public DisplayObject()
		{
			// -1 marks an ID and a Depth that have not been assigned yet.
			ID = -1;
			Depth = -1;

			// These go through the setters, so cache invalidation runs; Parent is still null here,
			// so nothing propagates upward.
			Visible = true;
			Alpha = 1.0f;
			Name = "";
			AddedByPlaylist = true;
			boundChanged = true;
			worldBoundChanged = true;
			// This call happens in the base constructor, before the constructor bodies of derived
			// classes have run.
			FlashEngine.Instance.OnObjectCreated(this);

			// ImplementsAdvance is filled once per runtime type from the shared cache and feeds
			// UpdateAdvancing.
			ImplementsAdvance = implementsAdvanceCache.GetOrAdd(GetType(), AddToImplementsAdvanceCache);
		}

		internal event EventHandler CacheInvalidated;

		protected internal MatrixCache GetAbsoluteMatrixCache()
		{
			// Recurses to the root first, so every ancestor's world cache is current before this
			// one is checked. An object with no parent compares against a fresh Default cache.
			MatrixCache cache = Parent != null ? Parent.GetAbsoluteMatrixCache() : MatrixCache.Default();

			// Recalculate worldMatrixCache if:
			// - the local matrix has changed
			// - the parent matrix does not exist
			// - the parent or any ancestor matrix has changed
			if (worldMatrixCache.IsDirty || parentWorldMatrixCache.VersionID == -1 || cache.VersionID != parentWorldMatrixCache.VersionID)
			{
				// MatrixCache is a struct, so this stores a copy whose VersionID records which
				// version of the parent's world matrix was used. For example, if the parent is at
				// version 3 and later moves to 4, the next call sees 4 against 3 and recomputes.
				parentWorldMatrixCache = cache;
				// The local matrix goes on the left and the parent's world matrix on the right.
				// Setting Matrix bumps this cache's VersionID, which is what this object's
				// children compare against.
				worldMatrixCache.Matrix = Matrix * cache.Matrix;
				// The inverse is cleared rather than recomputed; AbsoluteMatrixInverseCache
				// rebuilds it only when it is asked for.
				worldMatrixInverseCache.Invalidate();
			}
			return worldMatrixCache;
		}

		/// <summary>
		/// Gets the absolute transformation matrix representing the transformation between this instance's local space coordinates and the global space display coordinates
		/// </summary>
		public Matrix GetAbsoluteMatrix()
		{
			return GetAbsoluteMatrixCache().Matrix;
		}

		public ColorTransform GetAbsoluteColorTransform()
		{
			ColorTransform ret = ColorTransform.Identity;

			// Starts at this object and multiplies in each ancestor's transform up to the root.
			for (DisplayObject n = this; n != null; n = n.Parent)
			{
				ret *= n.ColorTransform;
			}

			return ret;
		}

		public Rectangle GetBounds(DisplayObject targetCoordinateSpace)
		{
			Rectangle bounds = LocalBounds;
			// When the target is this object no transform is needed, so the local bounds are
			// returned unchanged.
			if (object.ReferenceEquals(targetCoordinateSpace, this))
			{
				return bounds;
			}
			// Local bounds are taken to global space, then brought into the target's local space
			// through the inverse of the target's absolute matrix.
			Rectangle globalBounds = GetAbsoluteMatrix() * bounds;
			return targetCoordinateSpace.GetAbsoluteMatrix().Inverse() * globalBounds;
		}

		public Vector2 LocalToGlobal(Vector2 point)
		{
			return GetAbsoluteMatrix() * point;
		}

		public Vector3 LocalToGlobal(Vector3 pos)
		{
			return GetAbsoluteMatrix() * pos;
		}

		public Vector2 GlobalToLocal(Line3 ray)
		{
			// GetLocalPos reads worldMatrixCache directly, so the cache is refreshed here first.
			GetAbsoluteMatrixCache();
			bool intersects;
			return GetLocalPos(ray, out intersects);
		}

		public Vector2 GlobalToLocal(Vector2 point)
		{
			// The inverse is computed on every call here, unlike AbsoluteMatrixInverseCache, which
			// caches it.
			return GetAbsoluteMatrix().Inverse() * point;
		}

		public Vector3 GlobalToLocal(Vector3 pos)
		{
			return GetAbsoluteMatrix().Inverse() * pos;
		}

		public Rectangle LocalToGlobal(Rectangle rect)
		{
			return GetAbsoluteMatrix() * rect;
		}

		public Rectangle GlobalToLocal(Rectangle rect)
		{
			return GetAbsoluteMatrix().Inverse() * rect;
		}

		public bool IsChildOf(DisplayObjectContainer container)
		{
			// The stage is treated as nobody's child.
			if (object.ReferenceEquals(this, Stage))
			{
				return false;
			}
			else if (object.ReferenceEquals(container, Stage))
			{
				return true;
			}

			// The walk stops before the Stage, which was handled above.
			for (DisplayObjectContainer parent = Parent; parent != null && !object.ReferenceEquals(parent, Stage); parent = parent.Parent)
			{
				if (object.ReferenceEquals(parent, container))
				{
					return true;
				}
			}

			return false;
		}

		public DisplayObjectContainer GetParentOfType(Type type)
		{
			for (DisplayObjectContainer parent = Parent; parent != null && !object.ReferenceEquals(parent, Stage); parent = parent.Parent)
			{
				Type parentType = parent.GetType();
				// Non-interface types must match exactly; a subclass of the requested type is
				// skipped, unlike the generic overload, which accepts derived types through "is".
				if (parentType == type)
				{
					return parent;
				}
				// An interface type matches any ancestor whose type implements it, using the
				// ImplementsInterface helper.
				if (type.IsInterface)
				{
					if (parentType.ImplementsInterface(type))
					{
						return parent;
					}
				}
			}

			return null;
		}

		public T GetParentOfType<T>() where T : DisplayObjectContainer
		{
			// Returns the nearest ancestor assignable to T, stopping before the Stage, so the
			// Stage itself is never returned.
			for (DisplayObjectContainer parent = Parent; parent != null && !object.ReferenceEquals(parent, Stage); parent = parent.Parent)
			{
				if (parent is T)
				{
					return parent as T;
				}
			}

			return null;
		}

		private bool needsAdvance;
		[Browsable(false)]
		public bool NeedsAdvance
		{
			get
			{ return needsAdvance; }

			set
			{
				// Only real changes update the advancing registration.
				if (needsAdvance != value)
				{
					needsAdvance = value;
					UpdateAdvancing();
				}
			}
		}

		/// <summary>
		/// Set from the per-type cache: true only when the runtime type overrides Advance.
		/// </summary>
		internal bool ImplementsAdvance;

		public bool Advancing
		{
			// Derived value kept by UpdateAdvancing: it is ImplementsAdvance, a non-null Stage and
			// NeedsAdvance all together.
			get;
			private set;
		}

		internal bool AddedByPlaylist
		{
			get;
			set;
		}

		/// <summary>
		/// Set through SetMask on the object that uses this one as its mask. A mask with no bitmap
		/// cache of its own is not drawn from DisplayBitmapCache.
		/// </summary>
		bool isMask = false;

		internal bool IsMask
		{
			get
			{ return this.isMask; }
		}

		/// <summary>
		/// Stage that currently holds this object's advancing registration, so OnAdvancingChanged
		/// can take the registration back from the old stage after the stage changes.
		/// </summary>
		Stage advancingStage;

		/// <summary>
		/// Holds either pixel or normalized coordinates, depending on pivotType.
		/// </summary>
		Vector2 pivot = Vector2.Zero;
		private enum PivotType
		{
			None,
			Normalized,
			Pixel
		}

		PivotType pivotType = PivotType.None;

		Vector2 GetPivot(PivotType destType)
		{
			// If the requested form matches the stored one, the stored value is returned as is.
			if (destType == pivotType)
			{
				return pivot;
			}
			else
			{
				Rectangle bounds = LocalBounds;
				// With no pivot set, or with bounds of zero width or height, the conversion would
				// be meaningless or divide by zero, so Vector2.Zero is returned.
				if (pivotType != PivotType.None && bounds.Width > 0 && bounds.Height > 0)
				{
					if (destType == PivotType.Normalized)
					{
						// Pixel to normalized: with bounds (10, 20, 100, 50), the pixel pivot (60,
						// 45) gives ((60-10)/100, (45-20)/50) = (0.5, 0.5).
						return new Vector2((pivot.X - bounds.X) / bounds.Width, (pivot.Y - bounds.Y) / bounds.Height);
					}
					else if (destType == PivotType.Pixel)
					{
						// Normalized to pixel: with the same bounds, (0.5, 0.5) gives (10 + 50, 20
						// + 25) = (60, 45).
						return new Vector2(bounds.X + pivot.X * bounds.Width, bounds.Y + pivot.Y * bounds.Height);
					}
				}
				return Vector2.Zero;
			}
		}

		internal void InvalidateCache()
		{
			// Only flags are set here; bounds and bitmaps are rebuilt lazily when next read or
			// drawn.
			bitmapContentChanged = true;
			boundChanged = true;
			worldBoundChanged = true;
			if (CacheInvalidated != null)
			{
				CacheInvalidated(this, EventArgs.Empty);
			}
			if (Parent != null)
			{
				// Recursion up the Parent chain means every ancestor's bounds and bitmap cache are
				// also marked stale, because a child's change can alter what they contain.
				Parent.InvalidateCache();
			}
		}

		internal bool GetAbsoluteVisible()
		{
			for (DisplayObject n = this; n != null; n = n.Parent)
			{
				// Any ancestor that is off the stage, fully transparent, hidden, or zero in width
				// or height makes the whole object count as not visible.
				if (n.Stage == null || n.Alpha == 0 || !n.Visible || n.Width == 0 || n.Height == 0)
				{
					return false;
				}
			}
			return true;
		}

		public virtual void Advance(ref TimeSpan dt)
		{
			// An override that does not call this base method will not raise EnterFrame.
			if (internalEnterFrame != null)
			{
				internalEnterFrame(this, EventArgs.Empty);
			}
		}



		void UpdateBitmapCache(IntPtr renderHandler)
		{
			// Only redraws when InvalidateCache or a setter has flagged the content since the last
			// draw.
			if (bitmapContentChanged)
			{
				Rectangle bounds = LocalBounds;
				// The bitmap size is the bounds size truncated to int, so bounds 100.7 wide give a
				// 100-pixel-wide bitmap.
				int width = (int)bounds.Width;
				int height = (int)bounds.Height;
				// A new bitmap is allocated only when the integer size changes; otherwise the
				// existing one is cleared and reused.
				if (bitmapCache == null || bitmapCache.Width != width || bitmapCache.Height != height)
				{
					if (bitmapCache != null)
						bitmapCache.Dispose();
					bitmapCache = new BitmapData(width, height, true);
				}

				// CacheAsBitmap is cleared while drawing into the bitmap, so rendering this object
				// during the draw takes the direct path in Display and DisplayRender instead of
				// the cached-bitmap path.
				this.CacheAsBitmap = false;

				bitmapCache.Clear();
				// Shifts the content so the top-left corner of the bounds lands at the bitmap's
				// origin. Bounds starting at (-20, -10) are moved by (+20, +10).
				Matrix m = Matrix.TranslationMatrix(new Vector3(-this.LocalBounds.X, -this.LocalBounds.Y, 0));

				bitmapCache.Draw(this, m);
				bitmapCache.RenderList(renderHandler);

				// The bitmap was just rendered here, so it is taken off the engine's list of
				// bitmaps that still need rendering.
				FlashEngine.Instance.RemoveDirtyBitmapData(bitmapCache);

				this.CacheAsBitmap = true;

				bitmapContentChanged = false;

				// Reads Parent.AbsoluteMatrixCache, so this path expects the object to have a
				// parent.
				UpdateWorldMatrices();
			}
		}

		void DisplayBitmapCache(IntPtr renderHandler, DisplayParams displayParams)
		{
			// Objects with invalid bounds are not drawn from a bitmap at all.
			if (!LocalBounds.IsValid)
				return;

			UpdateBitmapCache(renderHandler);

			// Adds back the bounds offset that UpdateBitmapCache subtracted, then applies the
			// local matrix and the incoming parent matrix.
			displayParams.matrix = Matrix.TranslationMatrix(new Vector3(LocalBounds.X, LocalBounds.Y, 0)) * Matrix * displayParams.matrix;
			// The bitmap is drawn with an identity colour transform rather than the one passed in.
			displayParams.colorTransform = ColorTransform.Identity;

			// A cached mask is applied as an alpha mask from the mask's own bitmap, placed by its
			// absolute matrix.
			if (this.Mask != null && this.Mask.CacheAsBitmap)
			{
				bitmapCache.DisplayAlphaMask(renderHandler, displayParams, this.Mask.bitmapCache, this.Mask.GetAbsoluteMatrix());
			}
			else
			{
				// Without a cached mask the bitmap is drawn directly, except when this object is
				// itself serving as a mask.
				if (!this.isMask)
				{
					bitmapCache.Display(renderHandler, displayParams);
				}
			}
		}

		internal void Display(DisplayParams displayParams)
		{
			if (CacheAsBitmap)
			{
				// Bitmap-cached objects are not walked now; a callback is queued and handled in
				// DisplayRender with a real render handle.
				displayParams.displayCallbackList.Add(new DisplayCallback(this, displayParams));
			}
			else
			{
				// The matrix counts as changed if this object was invalidated, if an ancestor in
				// this pass already changed, or if the parent's world-cache version differs from
				// the one recorded here.
				bool matrixHasChanged = this.worldMatrixCache.IsDirty
				                        || displayParams.matrixHasChanged
				                        || (this.Parent != null
				                            && !(this.Parent.AbsoluteMatrixCache.VersionID == this.parentWorldMatrixCache.VersionID)
				                           );

				if (matrixHasChanged)
				{
					// Stores the incoming parent matrix and recomputes the world matrix. Setting
					// worldMatrixCache.Matrix bumps its VersionID, which children compare on their
					// next check.
					parentWorldMatrixCache.Matrix = displayParams.matrix;
					worldMatrixCache.Matrix = Matrix * displayParams.matrix;
					worldMatrixInverseCache.Invalidate();
				}

				ColorTransform colorTransform = this.colorTransform * displayParams.colorTransform;
				// Passing matrixHasChanged down makes every descendant recompute its world matrix
				// in the same pass.
				DisplayParams nested = new DisplayParams(worldMatrixCache.Matrix, colorTransform, displayParams.blendMode,
				                                         matrixHasChanged, displayParams.displayCallbackList, DisplayMode.Normal);

				// Unless a subclass applies filters itself, the children's output is bracketed by
				// BeginFiltering and EndFiltering callbacks. Those markers use identity transforms
				// because DisplayRender takes the filter area from AbsoluteBounds.
				if (this.filters.Length > 0 && !this.HandlesOwnFilters())
				{
					Rectangle localBounds = LocalBounds;
					DisplayParams filterParams = new DisplayParams(Matrix.Identity, ColorTransform.Identity, BlendMode.Normal, false, displayParams.displayCallbackList, DisplayMode.BeginFiltering);
					displayParams.displayCallbackList.Add(new DisplayCallback(this, filterParams));
					// IntPtr.Zero is passed because this pass only updates matrices and queues
					// callbacks; drawing with a real handle happens in DisplayRender.
					DoDisplay(IntPtr.Zero, nested);
					// The closing marker reuses filterParams, with its mode set to EndFiltering
					// after the opening marker has been queued.
					filterParams.displayMode = DisplayMode.EndFiltering;
					displayParams.displayCallbackList.Add(new DisplayCallback(this, filterParams));
				}
				else
				{
					DoDisplay(IntPtr.Zero, nested);
				}
			}
		}

		internal unsafe void DisplayRender(System.IntPtr renderHandler, DisplayParams displayParams)
		{
			// Marker modes are checked before CacheAsBitmap, so state changes such as blend, mask
			// and filter markers are carried out even for bitmap-cached objects.
			if (displayParams.displayMode == DisplayMode.SetBlendMode)
			{
				FlashEngine.Instance.SetBlendMode(renderHandler, (int)displayParams.blendMode);
			}
			else if (displayParams.displayMode == DisplayMode.DisableMask)
			{
				FlashEngine.Instance.DisableMask(renderHandler);
			}
			else if (displayParams.displayMode == DisplayMode.BeginSubmitMask)
			{
				FlashEngine.Instance.BeginSubmitMask(renderHandler);
			}
			else if (displayParams.displayMode == DisplayMode.EndSubmitMask)
			{
				FlashEngine.Instance.EndSubmitMask(renderHandler);
			}
			else if (displayParams.displayMode == DisplayMode.BeginFiltering)
			{
				if (this.filters.Length > 0 && !this.HandlesOwnFilters())
				{
					foreach (Filter f in filters)
					{
						// Each filter goes to the engine as a byte array; blur filters also send
						// their blur parameters, and other filters pass a null array.
						byte[] filterArray = f.ToByteArray();
						BlurFilter bf = f as BlurFilter;
						byte[] blurArray = bf == null ? null : bf.BlurParamsToByteArray();

						// The fixed statements pin both arrays so the pointers stay valid during
						// the native AddFilter call. A null array gives a null pointer.
						fixed (byte* fixedFilterArray = filterArray)
						fixed (byte* fixedBlurArray = blurArray)
						{
							IntPtr arrayToFilter = (IntPtr)fixedFilterArray;
							IntPtr arrayToBlur = (IntPtr)fixedBlurArray;

							FlashEngine.Instance.AddFilter(renderHandler, arrayToFilter, arrayToBlur, (int)f.ID);
						}
					}

					// The filter region is the object's bounds in global space, passed as left,
					// top, right and bottom.
					Rectangle bounds = AbsoluteBounds;
					FlashEngine.Instance.BeginFilter(renderHandler, bounds.X, bounds.Y, bounds.Right, bounds.Bottom);
				}
			}
			else if (displayParams.displayMode == DisplayMode.EndFiltering)
			{
				// AbsoluteBounds is read again, so it matches BeginFilter only if the object has
				// not moved or resized between the two markers.
				Rectangle bounds = AbsoluteBounds;
				FlashEngine.Instance.EndFilter(renderHandler, bounds.X, bounds.Y, bounds.Right, bounds.Bottom);
			}
			else if (displayParams.displayMode == DisplayMode.DoHitShape)
			{
				DoHitShape(renderHandler, displayParams);
			}
			else if (this.CacheAsBitmap)
			{
				DisplayBitmapCache(renderHandler, displayParams);
			}
			else if (displayParams.displayMode == DisplayMode.Normal)
			{
				// A plain object is drawn through DoDisplay with a copy of the incoming parameters
				// and the real render handle.
				DisplayParams nested = new DisplayParams(displayParams.matrix, displayParams.colorTransform, displayParams.blendMode, displayParams.matrixHasChanged, displayParams.displayCallbackList, displayParams.displayMode);
				DoDisplay(renderHandler, nested);
			}
		}

		internal virtual bool PreRender()
		{
			return true;
		}

		/// <summary>
		/// Subclasses override these hooks to draw hit shapes or content; the base versions draw
		/// nothing.
		/// </summary>
		internal virtual void DoHitShape(IntPtr renderHandler, DisplayParams displayParams)
		{

		}

		internal virtual void DoDisplay(IntPtr renderHandler, DisplayParams displayParams)
		{

		}

		internal virtual void Trace(string padding)
		{

		}

		static DisplayObject()
		{
			// Static field initializers, including mapping's, run before this body, so mapping
			// already exists here.
			foreach (Assembly assembly in ComponentAssemblies.Assemblies)
			{
				foreach (Type t in assembly.GetTypes())
				{
					if (typeof(DisplayObject).IsAssignableFrom(t))
					{
						// Types are keyed by short name only; when two assemblies hold classes
						// with the same name, the first one found is kept.
						if (!mapping.ContainsKey(t.Name))
							mapping.Add(t.Name, t);
					}
				}
			}
		}

		public static DisplayObjectContainer CreateFromFile(string filename)
		{
			TObject template = null;
			using (TemplateReader reader = TemplateReader.FromFile(filename))
			{
				// The reader is disposed once the default template has been read; the conversion
				// below works from the template object alone.
				template = reader.ReadDefaultTemplate();
			}

			TemplateContext context = new TemplateContext(true);
			context.AddConverter(new UITemplateConverter());
			// The resolver looks up type names in the mapping built by the static constructor, so
			// only DisplayObject types from ComponentAssemblies can be created by name.
			context.AddTypeResolver(new DictionaryTemplateTypeResolver(mapping));
			DisplayObjectContainer result = template.ToObject<DisplayObjectContainer>(context);
			// The new tree is detached from its template right after it is built.
			result.UnbindTemplate();

			return result;
		}

		//</Helpers>

		//<Bounds, RenderBounds>

		Rectangle worldBoundCache;
		/// <summary>
		/// Local bounds cached by LocalBounds; worldBoundCache holds the same box in the parent's
		/// space.
		/// </summary>
		Rectangle boundCache;

		bool bitmapContentChanged;
		bool boundChanged;
		bool worldBoundChanged;

		/// <summary>
		/// Starts false because the Identity matrix already matches the default position
		/// parameters.
		/// </summary>
		bool matrixIsDirty = false;
		BitmapData bitmapCache = null;

		[Category("Size")]
		[Browsable(false)]
		public Rectangle LocalBounds
		{
			get
			{
				if (boundChanged)
				{
					// UpdateLocalBounds is the virtual per-type measurement; the base returns an
					// empty rectangle.
					Rectangle updatedBounds = UpdateLocalBounds();
					// World bounds are marked stale only when the measured box actually differs
					// from the cached one.
					if (updatedBounds != boundCache)
					{
						worldBoundChanged = true;
						boundCache = updatedBounds;
					}
					boundChanged = false;
				}
				return boundCache;
			}
		}

		public Rectangle WorldBounds
		{
			get
			{
				if (worldBoundChanged)
				{
					if (LocalBounds.IsValid)
					{
						// Despite the name, this uses only the local Matrix, so the result is in
						// the parent's coordinate space; AbsoluteBounds gives global space.
						worldBoundCache = Matrix * LocalBounds;
					}
					else
					{
						// Invalid bounds are passed through unchanged instead of being
						// transformed.
						worldBoundCache = LocalBounds;
					}
					worldBoundChanged = false;
				}

				return worldBoundCache;
			}
		}

		//</Bounds, RenderBounds>

		internal virtual void UpdateWorldMatrices()
		{
			// Copies the parent's stored cache without refreshing it, and expects Parent to be
			// non-null.
			parentWorldMatrixCache = Parent.AbsoluteMatrixCache;
			worldMatrixCache.Matrix = Matrix * parentWorldMatrixCache.Matrix;
			worldMatrixInverseCache.Invalidate();
		}

		/// <summary>
		/// Matrix with a version counter and a dirty flag. As a struct it is copied on every
		/// assignment or return, which is how a child keeps a snapshot of its parent's version.
		/// </summary>
		protected internal struct MatrixCache
		{
			//<Properties>
			public int VersionID
			{
				get; private set;
			}

			public bool IsDirty
			{
				get; private set;
			}

			//</Properties>

			public static MatrixCache Default()
			{
				// VersionID -1 means never set, so the first assignment of Matrix gives version 0,
				// and GetAbsoluteMatrixCache treats -1 as "no parent matrix yet".
				return new MatrixCache() { matrix = Matrix.Identity, VersionID = -1, IsDirty = true };
			}
			//<Matrix>
			Matrix matrix;

			public Matrix Matrix
			{
				get
				{ return this.matrix; }

				set
				{
					// Each assignment clears the dirty flag and bumps the version, even when the
					// same matrix is stored again.
					this.matrix = value;
					this.IsDirty = false;
					VersionID++;
				}
			}
			//</Matrix>

			//<Invalidate>
			public void Invalidate()
			{
				// Only the dirty flag is set; the version stays the same until the next Matrix
				// assignment.
				this.IsDirty = true;
			}
			//</Invalidate>
		}

		public Rectangle AbsoluteBounds
		{
			get
			{
				// Uses the refreshed absolute matrix, so the result is in global coordinates.
				return LocalToGlobal(LocalBounds);
			}
		}

		public virtual Rectangle UpdateLocalBounds()
		{
			return new Rectangle();
		}

		internal void DispatchCaptureEvent(FunctionDelegate captureFunc, FunctionDelegate bubbleFunc, object sender, Event e)
		{
			// The target is fixed at the start and stays this object in every phase.
			e.Phase = EventPhase.Capturing;
			e.Target = this;
			List<DisplayObject> nodes = new List<DisplayObject>();

			// Collects this object and each ancestor that has a capture listener, nearest first.
			for (DisplayObject node = this; node != null; node = node.Parent)
			{
				if (node.HasListener(captureFunc))
					nodes.Add(node);
			}

			// Walking the list backwards runs capture root-first; dispatch stops once the event is
			// consumed or stops bubbling.
			for (int i = nodes.Count - 1; i >= 0; i--)
			{
				if (e.Bubbles && !e.Consumed)
					nodes[i].DispatchEvent(captureFunc, sender, e);
			}

			// For a Stage, Panel, Button chain with the Button as target, capture runs Stage,
			// Panel, Button, then the bubble handler runs on Button as Target and climbs to Panel
			// and Stage through DispatchEvent.
			if (e.Bubbles)
			{
				e.Phase = EventPhase.Target;
				DispatchEvent(bubbleFunc, sender, e);
			}
		}

		internal override void DispatchEvent(FunctionDelegate func, object sender, Event e)
		{
			base.DispatchEvent(func, sender, e);

			// Capture-phase calls are never passed to the parent; the capture loop above already
			// visits each ancestor itself.
			if (e.Phase != EventPhase.Capturing && e.Bubbles)
			{
				if (this.Parent != null)
				{
					e.Phase = EventPhase.Bubbling;
					// Bubbling is recursive through Parent, so each ancestor's handlers run in
					// turn up to the root while Bubbles stays set.
					Parent.DispatchEvent(func, sender, e);
				}
			}
		}

		internal virtual void SetStage(Stage value)
		{
			if (value != null)
			{
				worldMatrixCache.Invalidate();

				// The stage is stored before AddedToStage fires, so handlers already see Stage.
				this.stage = value;
				if (AddedToStage != null)
				{
					AddedToStage(this, new EventArgs());
				}
				stage.OnHierarchyChanged(this, true);
			}
			else
			{
				// On removal the event and the stage notification happen while Stage is still set,
				// and the field is cleared afterwards.
				if (RemovedFromStage != null)
				{
					RemovedFromStage(this, new EventArgs());
				}
				stage.OnHierarchyChanged(this, false);
				stage = null;
			}

			// Joining or leaving a stage can change Advancing, so the registration is rechecked
			// after every stage change.
			UpdateAdvancing();
		}

		void UpdateAdvancing()
		{
			bool wasAdvancing = Advancing;
			Advancing = ImplementsAdvance && Stage != null && NeedsAdvance;

			// The stage is notified only when Advancing actually flips.
			if (Advancing != wasAdvancing)
				OnAdvancingChanged();
		}

		void OnAdvancingChanged()
		{
			// When the object has moved to another stage or off the stage, the old stage is told
			// to stop advancing it before the new one is recorded. Leaving stage A for null
			// notifies A with false and then stops.
			if (!object.ReferenceEquals(Stage, advancingStage))
			{
				if (advancingStage != null)
				{
					advancingStage.OnDisplayObjectAdvancingStatusChanged(this, false);
				}
				advancingStage = Stage;
			}
			if (advancingStage != null)
			{
				advancingStage.OnDisplayObjectAdvancingStatusChanged(this, Advancing);
			}
		}

		internal void SetMask(DisplayObject newMask)
		{
			if (mask != null)
			{
				// The previous mask loses its flag first, so reassigning the same mask ends with
				// the flag set.
				mask.isMask = false;
			}
			if (newMask != null)
			{
				newMask.isMask = true;
			}
			mask = newMask;
			InvalidateCache();
		}


		internal virtual bool HandlesOwnFilters()
		{
			// Subclasses that apply filters themselves return true, which skips the BeginFiltering
			// and EndFiltering bracket.
			return false;
		}

		public virtual void InnerPropertyChanged(Object innerObject)
		{

		}

		//IDisposable overrides

		public override void Dispose()
		{
			// The base dispose runs first, then the bitmap cache is released, and IsDisposed is
			// set last.
			base.Dispose();

			if (bitmapCache != null)
			{
				bitmapCache.Dispose();
			}

			IsDisposed = true;
		}

		//<Hit test>
		internal Vector2 GetLocalPos(Line3 ray, out bool intersects)
		{
			// Reads the stored world matrix without refreshing it; GlobalToLocal(Line3) refreshes
			// it beforehand.
			Matrix absoluteMatrix = worldMatrixCache.Matrix;

			Vector3 position = absoluteMatrix * new Vector3(0, 0, 0);
			// The object's local Z axis, with translation left out, is its surface normal in
			// global space, and the mapped origin is a point on that plane.
			Vector3 normal = absoluteMatrix.TransformNoTranslate(new Vector3(0, 0, 1));
			normal.Normalize();
			Plane localPlane = Plane.FromPointNormal(position, normal);

			Vector3 globalPosition = localPlane.IntersectWithLine(ray);

			// A NaN intersection, such as from a ray parallel to the plane, reports a miss with a
			// zero point.
			if (globalPosition.IsNaN)
			{
				intersects = false;
				return new Vector2();
			}
			// The hit point goes back into local space through the cached inverse, and Z is
			// dropped because the object lies in its local Z = 0 plane.
			Vector3 localPosition = AbsoluteMatrixInverseCache * globalPosition;
			if (localPosition.IsNaN)
			{
				intersects = false;
				return new Vector2();
			}

			Vector2 point = new Vector2(localPosition.X, localPosition.Y);
			intersects = true;
			return point;
		}

		protected internal MatrixCache AbsoluteMatrixCache
		{
			// Returns a copy of the stored cache as it is, without the ancestor check done by
			// GetAbsoluteMatrixCache.
			get
			{ return worldMatrixCache; }
		}

		Matrix AbsoluteMatrixInverseCache
		{
			get
			{
				// The inverse is rebuilt only after the world matrix has changed, since every
				// world-matrix update invalidates it.
				if (worldMatrixInverseCache.IsDirty)
				{
					worldMatrixInverseCache.Matrix = worldMatrixCache.Matrix.Inverse();
				}
				return worldMatrixInverseCache.Matrix;
			}
		}

		/// <summary>
		/// Base objects are never hit and don't take touch input; subclasses override both.
		/// </summary>
		internal virtual DisplayObject GetTopMost(Vector2 localPos)
		{
			return null;
		}

		internal virtual bool CanHandleTouchEvents()
		{
			return false;
		}

		//</>

		//<ITemplatable>
		[Browsable(false)]
		[TemplateIgnore]
		TObject ITemplatable.DefaultTemplate
		{
			get
			{
				return GetDefaultTemplate();
			}
		}

		[Browsable(false)]
		public TObject Template
		{
			get
			{
				// Public read-only view of the explicitly implemented template property.
				return ((ITemplatable)this).Template;
			}
		}

		[Browsable(false)]
		[TemplateIgnore]
		TObject ITemplatable.Template
		{
			get;
			set;
		}

		[Browsable(false)]
		[TemplateIgnore]
		ITemplateConverter ITemplatable.TemplateConverter
		{
			get;
			set;
		}

		[Browsable(false)]
		[TemplateIgnore]
		string ITemplatable.TemplateLayer
		{
			get;
			set;
		}

		/// <summary>
		/// Template member names marked as overridden on this instance; it stays null while empty,
		/// so most objects carry no set.
		/// </summary>
		private HashSet<TName> overrides;

		public void SetTemplateOverride(TName name, bool value)
		{
			if (value)
			{
				// The set is created on the first override.
				if (overrides == null)
					overrides = new HashSet<TName>();
				overrides.Add(name);
			}
			else
			{
				if (overrides != null)
				{
					overrides.Remove(name);
					if (overrides.Count == 0)
					{
						// It drops back to null when the last override is removed, so
						// GetTemplateOverride's null check covers the empty case.
						overrides = null;
					}
				}
			}
		}

		public bool GetTemplateOverride(TName name)
		{
			if (overrides == null || overrides.Count == 0)
				return false;
			return overrides.Contains(name);
		}

		public IEnumerable<TName> GetTemplateOverrides()
		{
			// Never returns null; with no overrides an empty sequence is returned.
			return overrides ?? Enumerable.Empty<TName>();
		}

		IEnumerable<string> ITemplatable.GetTemplateChildren()
		{
			DisplayObjectContainer container = this as DisplayObjectContainer;
			if (container != null)
			{
				foreach (DisplayObject child in container.Children)
				{
					// Unnamed children and children with CanSave cleared are left out of
					// templates.
					if (child.Name.Length > 0 && child.CanSave)
					{
						yield return child.Name;
					}
				}
			}
		}

		ITemplatable ITemplatable.GetTemplateChild(string name)
		{
			DisplayObjectContainer container = this as DisplayObjectContainer;
			if (container != null)
			{
				return container.GetChildByName(name);
			}
			return null;
		}

		ITemplatable ITemplatable.GetTemplateParent()
		{
			return Parent;
		}

		void ITemplatable.SetTemplateChild(string name, ITemplatable child)
		{
			DisplayObject c = child as DisplayObject;
			DisplayObjectContainer container = this as DisplayObjectContainer;
			if (container != null && c != null)
			{
				// Any existing child with this name is removed first, so the template child takes
				// its place; nothing is removed when the lookup gives a negative index.
				int oldIndex = container.GetChildIndex(container.GetChildByName(name));
				if (oldIndex >= 0)
					container.RemoveChildAt(oldIndex);
				// The new child is added through AddChild, not put back at the old index.
				container.AddChild(c);

				// A field on the container with the same name is also pointed at the new child, so
				// the container's member stays in step with its children.
				FieldInfo field = container.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
				// The field type must derive from DisplayObject; a field declared exactly as
				// DisplayObject fails IsSubclassOf and is left alone.
				if (field != null && field.FieldType.IsSubclassOf(typeof(DisplayObject)))
				{
					field.SetValue(container, c);
				}
			}
		}

		/// <summary>
		/// One default template per runtime type, built from the first instance of that type that
		/// asks.
		/// </summary>
		private static Dictionary<Type, TObject> defaultTemplates = new Dictionary<Type, TObject>();
		private static Dictionary<string, Type> mapping = new Dictionary<string, Type>();

		internal TObject GetDefaultTemplate()
		{
			TObject template;
			Type t = GetType();
			if (!defaultTemplates.TryGetValue(t, out template))
			{
				// Made from this instance's current state the first time, then reused for every
				// later instance of the same type.
				template = (TObject)TemplateActivator.CreateTemplate(this);
				defaultTemplates.Add(t, template);
			}

			return template;
		}
		//</ITemplatable>

		public static T Create<T>(params object[] arguments) where T : DisplayObjectContainer
		{
			// A type carrying UIAssetAttribute is loaded from the file it names, and the
			// constructor arguments are not used on that path.
			UIAssetAttribute attr = typeof(T).GetCustomAttribute(typeof(UIAssetAttribute)) as UIAssetAttribute;
			if (attr != null)
			{
				return (T)(DisplayObject.CreateFromFile(attr.Filename));
			}
			else
			{
				// Otherwise it is built through SuperActivator with the given arguments, and "as"
				// gives null if the result is not a T.
				return SuperActivator.CreateInstance(typeof(T), arguments) as T;
			}
		}

		public static DisplayObjectContainer Create(Type type, params object[] arguments)
		{
			UIAssetAttribute attr = type.GetCustomAttribute(typeof(UIAssetAttribute)) as UIAssetAttribute;
			if (attr != null)
			{
				return DisplayObject.CreateFromFile(attr.Filename);
			}
			else
			{
				return SuperActivator.CreateInstance(type, arguments) as DisplayObjectContainer;
			}
		}

		/// <summary>
		/// Built on first use by ckx; it maps a type and member name to a token, numbering fields 1
		/// to 30 and properties 31 to 83.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// Synchronized on a static method locks on the type, so the lazy build and lookups can't
		/// interleave across threads.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int ckx(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<FastTokenKey, int>(83 /*capacity*/)
				{
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "parent"), 1 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "matrix"), 2 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "stage"), 3 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "AddedToStage"), 4 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "RemovedFromStage"), 5 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "visible"), 6 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "CacheInvalidated"), 7 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "internalEnterFrame"), 8 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "ImplementsAdvance"), 9 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "needsAdvance"), 10 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "advancingStage"), 11 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "posParams"), 12 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "colorTransform"), 13 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "bitmapContentChanged"), 14 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "boundChanged"), 15 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "worldBoundChanged"), 16 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "matrixIsDirty"), 17 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "isMask"), 18 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "pivotType"), 19 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "bitmapCache"), 20 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "boundCache"), 21 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "worldBoundCache"), 22 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "mask"), 23 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "worldMatrixCache"), 24 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "parentWorldMatrixCache"), 25 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "worldMatrixInverseCache"), 26 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "pivot"), 27 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "cachedIndex"), 28 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "flags"), 29 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "overrides"), 30 }, // field
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "ClassType"), 31 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "Parent"), 32 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "Matrix"), 33 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "ColorTransform"), 34 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "IsDisposed"), 35 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "Stage"), 36 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "ID"), 37 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "Depth"), 38 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "ClipDepth"), 39 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "Name"), 40 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "Alpha"), 41 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "AbsoluteAlpha"), 42 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "Visible"), 43 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "AbsoluteVisible"), 44 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "Width"), 45 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "Height"), 46 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "Size"), 47 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "X"), 48 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "Y"), 49 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "Z"), 50 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "ScaleX"), 51 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "ScaleY"), 52 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "ScaleZ"), 53 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "RotationX"), 54 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "RotationY"), 55 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "RotationZ"), 56 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "Translation"), 57 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "Scale"), 58 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "Rotation"), 59 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "Pivot"), 60 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "NormalizedPivot"), 61 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "AbsoluteTranslation"), 62 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "AbsoluteScale"), 63 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "AbsoluteRotation"), 64 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "LocalViewport"), 65 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "Mask"), 66 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "CacheAsBitmap"), 67 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "BlendMode"), 68 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "NeedsAdvance"), 69 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "Advancing"), 70 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "AddedByPlaylist"), 71 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "IsMask"), 72 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "AbsoluteMatrixCache"), 73 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "AbsoluteMatrixInverseCache"), 74 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "LocalBounds"), 75 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "WorldBounds"), 76 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "AbsoluteBounds"), 77 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "Ixtarex.Templates.ITemplatable.DefaultTemplate"), 78 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "Template"), 79 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "Ixtarex.Templates.ITemplatable.Template"), 80 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "Ixtarex.Templates.ITemplatable.TemplateConverter"), 81 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "Ixtarex.Templates.ITemplatable.TemplateLayer"), 82 }, // property
					{ new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.UI.Flash.Display.DisplayObject", "CanSave"), 83 }, // property
				};
			}
			int value;
			// An unknown key leaves value at 0; no case in SetFastValue or GetFastValue accepts
			// token 0, so it throws there.
			__FastAccessMap.TryGetValue(fastTokenKey, out value);
			// The level goes in bit 24 and above, with the token in the low bits. For example, "X"
			// (48) at level 1 gives 48 | 16777216 = 16777264.
			value |= level << 24;
			return value;
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// Only level 0 belongs to this class; other levels are ignored here.
			if (level != 0)
			{
				return;
			}
			switch (token)
			{
			// Tokens 1 to 30 write raw fields with no invalidation or events, unlike the property
			// tokens.
			case 1:
				parent = (DisplayObjectContainer)value;
				break;
			case 2:
				matrix = (Matrix)value;
				break;
			case 3:
				stage = (Stage)value;
				break;
			case 4:
				AddedToStage = (EventHandler)value;
				break;
			case 5:
				RemovedFromStage = (EventHandler)value;
				break;
			case 6:
				visible = (bool)value;
				break;
			case 7:
				CacheInvalidated = (EventHandler)value;
				break;
			case 8:
				internalEnterFrame = (EventHandler)value;
				break;
			case 9:
				ImplementsAdvance = (bool)value;
				break;
			case 10:
				needsAdvance = (bool)value;
				break;
			case 11:
				advancingStage = (Stage)value;
				break;
			case 12:
				posParams = (PositionParams)value;
				break;
			case 13:
				colorTransform = (ColorTransform)value;
				break;
			case 14:
				bitmapContentChanged = (bool)value;
				break;
			case 15:
				boundChanged = (bool)value;
				break;
			case 16:
				worldBoundChanged = (bool)value;
				break;
			case 17:
				matrixIsDirty = (bool)value;
				break;
			case 18:
				isMask = (bool)value;
				break;
			case 19:
				pivotType = (PivotType)value;
				break;
			case 20:
				bitmapCache = (BitmapData)value;
				break;
			case 21:
				boundCache = (Rectangle)value;
				break;
			case 22:
				worldBoundCache = (Rectangle)value;
				break;
			case 23:
				mask = (DisplayObject)value;
				break;
			case 24:
				worldMatrixCache = (MatrixCache)value;
				break;
			case 25:
				parentWorldMatrixCache = (MatrixCache)value;
				break;
			case 26:
				worldMatrixInverseCache = (MatrixCache)value;
				break;
			case 27:
				pivot = (Vector2)value;
				break;
			case 28:
				cachedIndex = (int)value;
				break;
			case 29:
				flags = (FlagsType)value;
				break;
			case 30:
				overrides = (HashSet<TName>)value;
				break;
			// Tokens from 32 up go through the property setters, so their invalidation and stage
			// or advancing side effects run.
			case 32:
				Parent = (DisplayObjectContainer)value;
				break;
			case 33:
				Matrix = (Matrix)value;
				break;
			case 34:
				ColorTransform = (ColorTransform)value;
				break;
			case 35:
				IsDisposed = (bool)value;
				break;
			case 36:
				Stage = (Stage)value;
				break;
			case 37:
				ID = (int)value;
				break;
			case 38:
				Depth = (int)value;
				break;
			case 39:
				ClipDepth = (int)value;
				break;
			case 40:
				Name = (string)value;
				break;
			case 41:
				Alpha = (float)value;
				break;
			case 43:
				Visible = (bool)value;
				break;
			case 45:
				Width = (float)value;
				break;
			case 46:
				Height = (float)value;
				break;
			case 47:
				Size = (Vector2)value;
				break;
			case 48:
				X = (float)value;
				break;
			case 49:
				Y = (float)value;
				break;
			case 50:
				Z = (float)value;
				break;
			case 51:
				ScaleX = (float)value;
				break;
			case 52:
				ScaleY = (float)value;
				break;
			case 53:
				ScaleZ = (float)value;
				break;
			case 54:
				RotationX = (float)value;
				break;
			case 55:
				RotationY = (float)value;
				break;
			case 56:
				RotationZ = (float)value;
				break;
			case 57:
				Translation = (Vector3)value;
				break;
			case 58:
				Scale = (Vector3)value;
				break;
			case 59:
				Rotation = (Vector3)value;
				break;
			case 60:
				Pivot = (Vector2)value;
				break;
			case 61:
				NormalizedPivot = (Vector2)value;
				break;
			case 66:
				Mask = (DisplayObject)value;
				break;
			case 67:
				CacheAsBitmap = (bool)value;
				break;
			case 68:
				BlendMode = (BlendMode)value;
				break;
			case 69:
				NeedsAdvance = (bool)value;
				break;
			case 70:
				Advancing = (bool)value;
				break;
			case 71:
				AddedByPlaylist = (bool)value;
				break;
			// Computed or read-only members accept a write without error and ignore it.
			case 31:
			case 42:
			case 44:
			case 62:
			case 63:
			case 64:
			case 65:
			case 72:
			case 73:
			case 74:
			case 75:
			case 76:
			case 77:
			case 78:
			case 79:
				// read-only property
				break;
			case 80:
				((ITemplatable)this).Template = (TObject)value;
				break;
			case 81:
				((ITemplatable)this).TemplateConverter = (ITemplateConverter)value;
				break;
			case 82:
				((ITemplatable)this).TemplateLayer = (string)value;
				break;
			case 83:
				CanSave = (bool)value;
				break;
			// Unknown tokens, including 0, throw FastAccessException.
			default:
				throw new FastAccessException(token);
			}
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			// Other levels read as null.
			if (level != 0)
			{
				return null;
			}
			switch (token)
			{
			case 1:
				return parent;
			case 2:
				return matrix;
			case 3:
				return stage;
			case 4:
				return AddedToStage;
			case 5:
				return RemovedFromStage;
			case 6:
				return visible;
			case 7:
				return CacheInvalidated;
			case 8:
				return internalEnterFrame;
			case 9:
				return ImplementsAdvance;
			case 10:
				return needsAdvance;
			case 11:
				return advancingStage;
			case 12:
				return posParams;
			case 13:
				return colorTransform;
			case 14:
				return bitmapContentChanged;
			case 15:
				return boundChanged;
			case 16:
				return worldBoundChanged;
			case 17:
				return matrixIsDirty;
			case 18:
				return isMask;
			case 19:
				return pivotType;
			case 20:
				return bitmapCache;
			case 21:
				return boundCache;
			case 22:
				return worldBoundCache;
			case 23:
				return mask;
			case 24:
				return worldMatrixCache;
			case 25:
				return parentWorldMatrixCache;
			case 26:
				return worldMatrixInverseCache;
			case 27:
				return pivot;
			case 28:
				return cachedIndex;
			case 29:
				return flags;
			case 30:
				return overrides;
			case 31:
				return ClassType;
			case 32:
				return Parent;
			case 33:
				return Matrix;
			case 34:
				return ColorTransform;
			case 35:
				return IsDisposed;
			case 36:
				return Stage;
			case 37:
				return ID;
			case 38:
				return Depth;
			case 39:
				return ClipDepth;
			case 40:
				return Name;
			case 41:
				return Alpha;
			case 42:
				return AbsoluteAlpha;
			case 43:
				return Visible;
			case 44:
				return AbsoluteVisible;
			case 45:
				return Width;
			case 46:
				return Height;
			case 47:
				return Size;
			case 48:
				return X;
			case 49:
				return Y;
			case 50:
				return Z;
			case 51:
				return ScaleX;
			case 52:
				return ScaleY;
			case 53:
				return ScaleZ;
			case 54:
				return RotationX;
			case 55:
				return RotationY;
			case 56:
				return RotationZ;
			case 57:
				return Translation;
			case 58:
				return Scale;
			case 59:
				return Rotation;
			case 60:
				return Pivot;
			case 61:
				return NormalizedPivot;
			case 62:
				return AbsoluteTranslation;
			case 63:
				return AbsoluteScale;
			case 64:
				return AbsoluteRotation;
			case 65:
				return LocalViewport;
			case 66:
				return Mask;
			case 67:
				return CacheAsBitmap;
			case 68:
				return BlendMode;
			case 69:
				return NeedsAdvance;
			case 70:
				return Advancing;
			case 71:
				return AddedByPlaylist;
			case 72:
				return IsMask;
			case 73:
				return AbsoluteMatrixCache;
			case 74:
				return AbsoluteMatrixInverseCache;
			case 75:
				return LocalBounds;
			case 76:
				return WorldBounds;
			case 77:
				return AbsoluteBounds;
			case 78:
				return ((ITemplatable)this).DefaultTemplate;
			case 79:
				return Template;
			case 80:
				return ((ITemplatable)this).Template;
			case 81:
				return ((ITemplatable)this).TemplateConverter;
			case 82:
				return ((ITemplatable)this).TemplateLayer;
			case 83:
				return CanSave;
			default:
				throw new FastAccessException(token);
			}
		}

		/// <summary>
		/// Orders display objects by their path of sibling indices from the root, so parents come
		/// before children and earlier siblings' subtrees come before later ones.
		/// </summary>
		public class DisplayObjectOrderComparer : IComparer<DisplayObject>
		{
			private int indicesCount1;

			/// <summary>
			/// Scratch arrays sized MaxDepth and reused by every Compare call on this instance;
			/// each call overwrites them.
			/// </summary>
			private int[] indices1;

			private int indicesCount2;

			private int[] indices2;

			public DisplayObjectOrderComparer()
			{
				this.indices1 = new int[DisplayObject.MaxDepth];
				this.indices2 = new int[DisplayObject.MaxDepth];
			}

			public int Compare(DisplayObject x, DisplayObject y)
			{
				if (object.ReferenceEquals(x, y))
					return 0;

				indicesCount1 = 0;
				// Records cachedIndex from the object up to the root, leaf first; a chain longer
				// than MaxDepth does not fit the arrays.
				for (DisplayObject displayObject1 = x; displayObject1 != null; displayObject1 = displayObject1.Parent)
				{
					indices1[indicesCount1] = displayObject1.cachedIndex;
					++indicesCount1;
				}

				indicesCount2 = 0;
				for (DisplayObject displayObject2 = y; displayObject2 != null; displayObject2 = displayObject2.Parent)
				{
					indices2[indicesCount2] = displayObject2.cachedIndex;
					++indicesCount2;
				}

				int index1 = indicesCount1 - 1;
				int index2 = indicesCount2 - 1;
				// Compares root-first. With chains stored as x [2, 1, 0] and y [0, 3, 0], the
				// roots tie at 0 and the next level gives 1 - 3 = -2, so x sorts first.
				for (; index1 >= 0 && index2 >= 0; --index1, --index2)
				{
					int subtraction = indices1[index1] - indices2[index2];
					if (subtraction != 0)
					{
						return subtraction;
					}
				}

				// If the loop runs out of x's chain first, x is an ancestor of y (or on an equal
				// path) and sorts first. With x [1, 0] and y [2, 1, 0], both levels tie and -1 is
				// returned.
				if (index1 == -1)
					return -1;
				if (index2 == -1)
					return 1;

				throw new AssertException("This case should be covered by trivial.");
			}
		}

		/// <summary>
		/// Limit on ancestor chain length for the comparer's arrays.
		/// </summary>
		private const int MaxDepth = 128;
	}
}
