// Stand-in for the engine's small enums of Ixtarex.Engine (play mode, creation options, renaming, scene node types, component events).
using System;

namespace Ixtarex.Engine
{
	public enum PlayMode { Stopped, Loading, Preview, Playing, PlayingNormal, PlayingStep, PlayingPaused }

	[Flags]
	public enum CreateOptions
	{
		None = 0,
		SuspendCreate = 1 << 0,
		Disabled = 1 << 1,
		EditorOnly = 1 << 2,
		Headless = 1 << 3,
		ForcePooled = 1 << 4,
		ForceUnpooled = 1 << 5,
		RenameDuplicate = 1 << 6,
		Unordered = 1 << 7,
		Async = 1 << 8,
		TemplateOnly = 1 << 9,
		DisabledWithoutParticleEffects = 1 << 10,
	}

	public enum RenameMode { Default, NoRename, IncrementSmallest, Guid }

	public enum SceneNodeType
	{
		GameObject, MeshComponent, MaterialComponent, CameraComponent, LightComponent, BillboardComponent,
		EmbeddedAnimatorComponent, ForceComponent, NodeBinderComponent, ParticleSystem, ParticleSystemComponent, ParticleSystem3Component, SnapComponent,
	}

	public enum ComponentEventType
	{
		Create, Start, PostStart, Activate, Deactivate, Update, EditorUpdate, ConstantUpdate, PhysicsUpdate, PostUpdate,
		BeforeRender, Render, PostRender, BeginRenderLayer, EndRenderLayer, Stop, Destroy,
	}

	public enum SynchronizationContextRunOption { Send, Post }
}
