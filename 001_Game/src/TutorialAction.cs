/*
 * Base for tutorial actions. Step calls StartAction, which runs Create, and an action reports that
 * it is done through EndAction, which raises End for the step to count.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    public abstract class TutorialAction : GameComponent
    {
        public Tutorial.Step Step { get => GameObject.Parent.GetComponent<Tutorial.Step>(); }
        public Tutorial Tutorial { get => Step.GameObject.Parent.Parent.GetComponent<Tutorial>(); }
        public abstract void Destroy();
        protected abstract void Create();
        public event EventHandler End;
        public void StartAction()
        {
            Create();
        }
        public void EndAction()
        {
            End?.Invoke(this, EventArgs.Empty);
        }
    }
}
