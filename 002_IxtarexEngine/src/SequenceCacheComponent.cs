/*
 * Keeps one cache per World for sequence loading. FromWorld creates the cache on first request and
 * tracks it in a static map until the cache is destroyed. The cache keeps each parsed XML document
 * by asset path. It also exposes a name-to-object dictionary that callers fill themselves. Both
 * are emptied when play stops.
 */
using Ixtarex.Sequences;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace Ixtarex.Engine
{
    public class SequenceCacheComponent : Component
    {
        private Dictionary<String, GameObject> resolvedGameObjects = new Dictionary<string, GameObject>();
        private ConcurrentDictionary<String, XDocument> preloadedXmlDocs = new ConcurrentDictionary<string, XDocument>();

        public Dictionary<String, GameObject> GetGameObjectCache()
        {
            return resolvedGameObjects;
        }

        /// <summary>
        /// Opens the asset and parses it. Only XML syntax errors are rewrapped as
        /// SequenceException; failures while opening the stream propagate unchanged.
        /// </summary>
        private XDocument ReadXml(string path)
        {
            XDocument doc = null;

            using (AssetStream inputStream = AssetStream.OpenRead(path, false))
            {
                using (XmlReader reader = XmlReader.Create(inputStream))
                {
                    try
                    {
                        doc = XDocument.Load(reader);
                    }
                    catch (XmlException e)
                    {
                        throw new SequenceException("xml parsing error", e);
                    }
                }
            }

            return doc;
        }

        public XDocument GetXml(string path)
        {
            if (preloadedXmlDocs == null)
            {
                return ReadXml(path);
            }

            // Under concurrent callers, GetOrAdd may run ReadXml more than once for the same path,
            // but only one document is kept and returned to all of them.
            return preloadedXmlDocs.GetOrAdd(path, x => ReadXml(x));
        }

        public override void OnStop()
        {
            base.OnStop();

            resolvedGameObjects.Clear();
            preloadedXmlDocs.Clear();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            SequenceCacheComponent trash;
            // Removes the static entry so that a later FromWorld for the same World builds a fresh
            // cache component.
            loadingCaches.TryRemove(World, out trash);
        }

        private static ConcurrentDictionary<World, SequenceCacheComponent> loadingCaches = new ConcurrentDictionary<World, SequenceCacheComponent>();

        public static SequenceCacheComponent FromWorld(World world)
        {
            return loadingCaches.GetOrAdd(world, x => x.WorldComponents.AddComponent<SequenceCacheComponent>());
        }
    }
}
