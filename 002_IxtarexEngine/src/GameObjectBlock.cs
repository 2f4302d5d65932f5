/*
 * A sequence value block that, at script init, finds a GameObject by path relative to the owning
 * sequence's GameObject, throws a SequenceException when none is found, and returns the cached
 * object from Get. Setting Path reruns the parameterless Init to update the label and then calls
 * OnChanged.
 */
using Ixtarex.Sequences;
using System;

namespace Ixtarex.Engine
{
    [SequenceBlock("Game Object", "Value")]
    public class GameObjectBlock : ValueBlock
    {
        private event EventHandler PathChanged;

        private string path;
        [BlockProperty]
        public string Path
        {
            get { return path; }
            set { path = value; OnPathChanged(); OnChanged(); }
        }

        private Connection getConnection;

        public GameObjectBlock()
        {
            getConnection = AddResult("get");
            path = "";
            PathChanged += GameObjectBlock_PathChanged;
        }

        public override void Init()
        {
            base.Init();

            Text = Path;
        }

        private GameObject obj;

        public override void Init(IScriptContext context)
        {
            base.Init(context);

            var sequence = context.GetScriptOwner() as SequenceComponent;
            // Expects the script owner to be a SequenceComponent; the object is looked up once
            // here.
            obj = sequence.GameObject.FindObject(path);

            if (obj == null)
                throw new SequenceException(this, "Path " + Path + " does not exist");
        }

        private void GameObjectBlock_PathChanged(object sender, EventArgs e)
        {
            // Unsubscribing around Init keeps this handler from re-entering itself if Init raises
            // PathChanged.
            PathChanged -= GameObjectBlock_PathChanged;
            Init();
            PathChanged += GameObjectBlock_PathChanged;
        }

        private void OnPathChanged()
        {
            if (PathChanged != null)
            {
                PathChanged(this, EventArgs.Empty);
            }
        }

        public override object Get(IScriptContext context)
        {
            // Returns the object cached by Init, ignoring the context it is given.
            return obj;
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override Type DataType
        {
            get { return typeof(GameObject); }
        }
    }
}
