// Stand-in for the engine's small interfaces of Ixtarex.Engine that components implement.
using System;
using System.Collections.Generic;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	/// <summary>A component that draws with materials.</summary>
	public interface IMaterialProvider
	{
		IEnumerable<Material> Materials { get; }
		event EventHandler OnMaterialsChanged;
		/// <summary>Draws with material in place of the material of that name.</summary>
		void OverrideMaterial(string name, Material material, bool overrideChildren);
	}

	public interface IPerformanceOptionProvider
	{
		IEnumerable<KeyValuePair<string, object>> Options { get; }
	}

	public interface IPerformanceOptionApplier
	{
		bool ApplyPerformanceOption(string option, object value);
	}

	/// <summary>Something a cinematic drives.</summary>
	public interface ICinematicPlayable
	{
		bool Active { get; }
		void BeginPlay();
		void Play(float absoluteTime, float relativeTime);
		void EndPlay();
	}

	public interface IColladaNodeComponent
	{
		void BindToNode(IntPtr node);
	}

	public interface IDefaultMaterialProvider
	{
		TObject ReadDefaultMaterial(ColladaMaterial colladaMaterial);
	}

	/// <summary>Properties a component exposes by name beyond its own.</summary>
	public interface IPropertyProvider
	{
		IEnumerable<string> GetPropertyNames();
		Type GetPropertyType(string name);
		object GetPropertyValue(string name);
		void SetPropertyValue(string name, object value);
	}

	public interface IBounded { }

	public interface IAnimator { }

	public interface ILoadingScreenProvider { }
}
