/*
 * Builds a template tree of GameObject and component nodes from a Collada database, read from a
 * single file or, for .mmesh files, from database files listed one per line in the stream. The
 * tree is built on the first ReadDefaultTemplate: each top-level database node is read recursively
 * into TObjects, material components are gathered under one Materials child, and other top-level
 * nodes whose name already exists are merged into the existing node. Static hooks let the host
 * supply a base template per material, and a settings component from the game definition, when
 * present, post-processes each GameObject node.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Thrown with the file name when an .mmesh lists no existing database file.
    /// </summary>
    public class BadModularMeshException : Exception
    {
        public BadModularMeshException()
        {
        }

        public BadModularMeshException(string msg)
            : base(msg)
        {
        }
    }

    public class ColladaTemplateReader : TemplateReader
    {
        ColladaSettingsComponent colladaSettingsComponent;
        ColladaDatabase collada;
        Templates.TObject template;
        string sourceName;

        /// <summary>
        /// Opens the asset itself and passes true so the chained constructor closes the stream once
        /// reading is done.
        /// </summary>
        [Preserve]
        public ColladaTemplateReader(string fileName, List<string> excludeLayers)
            : this(AssetStream.OpenRead(fileName, false), true, fileName, excludeLayers)
        {
        }

        public ColladaTemplateReader(Stream stream, string fileName, List<string> excludeLayers)
        {
            // An .mmesh is a text list of database names; any other file is loaded from fileName
            // directly and the stream is not read.
            if (fileName.EndsWith(".mmesh"))
            {
                var colladaDatabaseNames = ReadColladaDatabaseNames(stream);
                if (colladaDatabaseNames.Count == 0)
                    throw new BadModularMeshException(fileName);
                collada = ColladaDatabase.FromFiles(colladaDatabaseNames.ToArray());
            }
            else
            {
                collada = ColladaDatabase.FromFile(fileName);
            }
            sourceName = fileName;
            // The null-conditional chain leaves the settings component null when there is no
            // application or game definition, and node post-processing is then skipped.
            colladaSettingsComponent = GameApplication.Instance?.GameDefinition?.GetComponent<ColladaSettingsComponent>();
        }

        public ColladaTemplateReader(Stream stream, bool autoCloseStream, string fileName, List<string> excludeLayers)
            : this(stream, fileName, excludeLayers)
        {
            // Runs after the chained constructor has finished reading, so closing here cannot cut
            // the read short.
            if (autoCloseStream)
                stream.Close();
        }

        /// <summary>
        /// Blank lines and names GlfStream reports as missing are skipped; for example three listed
        /// names with one missing give two files.
        /// </summary>
        private List<string> ReadColladaDatabaseNames(Stream stream)
        {
            var reader = new StreamReader(stream);
            var files = new List<string>();
            while (!reader.EndOfStream)
            {
                var fileName = reader.ReadLine();
                if (!string.IsNullOrEmpty(fileName) && GlfStream.Exists(fileName))
                    files.Add(fileName);
            }
            return files;
        }

        public override Templates.TObject ReadDefaultTemplate()
        {
            // Built once and cached, so later calls return the same object.
            if (template == null)
                LoadTemplate();
            return template;
        }

        private void LoadTemplate()
        {
            template = new Templates.TObject();
            template.SourceName = sourceName;
            template.Name = new TName("default", TNameType.Value);
            // The root gets the fixed $default UID and keeps the database itself as an annotation.
            template.SetAnnotation("ColladaUID", "$default");
            template.SetAnnotation("ColladaDatabase", collada);
            template.DeclaredType = "GameObject";

            TName materialsName = TName.ChildName("Materials");

            // A missing database or a zero handle leaves only the empty root.
            if (collada != null && collada.Handle != IntPtr.Zero)
            {
                foreach (var nodeInfo in collada.Children)
                {
                    var node = ReadObject(nodeInfo);
                    if (node.DeclaredType == "MaterialComponent")
                    {
                        var materialsObject = template.Node(materialsName);
                        if (materialsObject == null)
                        {
                            materialsObject = GetGameObjectNode();
                            materialsObject.Name = materialsName;
                            materialsObject.SetAnnotation("ColladaUID", "__Materials");
                            template.Add(materialsObject);
                        }
                        // A material whose name is already under Materials is dropped, so the
                        // first material with each name is kept.
                        if (materialsObject.Node(node.Name) == null)
                        {
                            materialsObject.Add(node);
                        }
                    }
                    else
                    {
                        // Same-named top-level objects, for example from several .mmesh database
                        // files, are merged instead of added twice.
                        var templateNode = template.Node(node.Name);
                        if (templateNode == null)
                            template.Add(node);
                        else
                            MergeNodesRecursively(node, templateNode);
                    }
                }
            }
        }

        /// <summary>
        /// Children of src missing from dst by name are added whole; children present in both are
        /// merged one level deeper. A matching src node's own data is not carried over, only its
        /// missing descendants.
        /// </summary>
        void MergeNodesRecursively(TNode src, TNode dst)
        {
            foreach (var node in src.Nodes())
            {
                var templateNode = dst.Node(node.Name);
                if (templateNode == null)
                    dst.Add(node);
                else
                    MergeNodesRecursively(node, templateNode);
            }
        }

        private TObject ReadObject(ColladaDatabaseNode node)
        {
            // Only GameObject nodes recurse into children; every other node type becomes a
            // component leaf.
            if (node.Type == SceneNodeType.GameObject)
            {
                return ReadGameObjectNode(node);
            }
            else
            {
                return ReadComponentNode(node);
            }
        }

        public static IDefaultMaterialProvider DefaultMaterial;

        /// <summary>
        /// When both hooks are set readMaterial takes precedence over DefaultMaterial; the obsolete
        /// property reads and writes this same field.
        /// </summary>
        public static Func<ColladaMaterial, TObject> readMaterial;
        [Obsolete("Use DefaultMaterial instead.")]
        public static Func<ColladaMaterial, TObject> ReadMaterial { get => readMaterial; set => readMaterial = value; }

        private TObject GetGameObjectNode()
        {
            return new TObject() { DeclaredType = "GameObject" };
        }

        private TObject ReadGameObjectNode(ColladaDatabaseNode node)
        {
            var go = GetGameObjectNode();
            go.Name = new TName(node.Name, TNameType.ColladaName);
            go.SetAnnotation("ColladaUID", node.UID);
            foreach (var childNode in node.Children)
                go.Add(ReadObject(childNode));

            // Matches a name part exactly equal to snap after splitting on underscores; for
            // example wall_snap_01 adds a SnapComponent, wall_snapper does not.
            if (node.Name.Split('_').Any(x => x.Equals("snap")))
                go.Add(GetComponentNode(typeof(SnapComponent)));

            colladaSettingsComponent?.ProcessNode(go, node);

            return go;
        }

        private TObject GetComponentNode(Type type)
        {
            return new TObject() { DeclaredType = type.Name, Name = new TName(Component.GetDefaultName(type), TNameType.ColladaName) };
        }

        private TObject ReadComponentNode(ColladaDatabaseNode node)
        {
            // Starts from the component type's default name, replaced by the node's name when it
            // has one.
            var template = GetComponentNode(GameObject.ComponentTypeFromNodeType(node.Type));

            if (!string.IsNullOrEmpty(node.Name))
                template.Name = new TName(node.Name, TNameType.ColladaName);

            template.SetAnnotation("ColladaUID", node.UID);

            if (node.Type == SceneNodeType.MaterialComponent)
            {
                // The material's base template comes from readMaterial if set, else from
                // DefaultMaterial; a null result leaves the template without a base.
                if (DefaultMaterial != null || readMaterial != null)
                {
                    var colladaMaterial = collada.GetMaterial(node.UID);
                    TObject defaultMaterialTemplate = readMaterial != null ? readMaterial(colladaMaterial) : DefaultMaterial.ReadDefaultMaterial(colladaMaterial);
                    if (defaultMaterialTemplate != null)
                        template.DeclaredBase = defaultMaterialTemplate;
                }
            }
            return template;
        }

        public override IEnumerable<string> GetLayerNames()
        {
            // This reader reports no layers.
            return Enumerable.Empty<string>();
        }
    }
}
