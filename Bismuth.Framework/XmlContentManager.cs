using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Content;

namespace Bismuth.Framework
{
    /// <summary>
    /// Loads the named assets of XML content files (Content/&lt;file&gt;.xml) and hands every other
    /// asset on to the ContentManager. Loaded assets are shared unless a fresh one is asked for.
    /// </summary>
    public class XmlContentManager
    {
        private readonly ContentManager _content;
        private readonly XmlSerializer<XmlContent> _serializer;
        private readonly Dictionary<string, XmlContent> _files = new Dictionary<string, XmlContent>();
        private readonly Dictionary<string, object> _loaded = new Dictionary<string, object>();

        /// <summary>
        /// Values that assets may read while they are loaded, such as the game.
        /// </summary>
        public IDictionary<string, object> LoadParameters { get; private set; }

        public XmlContentManager(ContentManager content, params Type[] assetTypes)
        {
            _content = content;
            _serializer = new XmlSerializer<XmlContent>(assetTypes);
            LoadParameters = new Dictionary<string, object>();
        }

        /// <summary>
        /// The only (first) asset of an XML file, or any other content through the ContentManager.
        /// </summary>
        public T Load<T>(string assetName)
        {
            if (!File.Exists(GetPath(assetName)))
            {
                return _content.Load<T>(assetName);
            }

            return Load<T>(assetName, null);
        }

        public T Load<T>(string assetName, string name)
        {
            return Load<T>(assetName, name, false);
        }

        /// <summary>
        /// With createNew the asset is read and built anew, so the caller may change it.
        /// </summary>
        public T Load<T>(string assetName, string name, bool createNew)
        {
            string key = assetName + "/" + name;
            object loaded;

            if (!createNew && _loaded.TryGetValue(key, out loaded))
            {
                return (T)loaded;
            }

            XmlContent content = createNew ? Read(assetName) : GetContent(assetName);
            XmlAsset asset = name == null ? content.Assets.First() : content.Assets.FirstOrDefault(a => a.Name == name);

            if (asset == null)
            {
                throw new ContentLoadException(string.Format("No asset named '{0}' in {1}.", name, GetPath(assetName)));
            }

            loaded = asset.Load(this);

            if (!createNew)
            {
                _loaded[key] = loaded;
            }

            return (T)loaded;
        }

        public T[] LoadAll<T>(string assetName)
        {
            return GetContent(assetName).Assets.Select(a => Load<T>(assetName, a.Name)).ToArray();
        }

        private XmlContent GetContent(string assetName)
        {
            XmlContent content;

            if (!_files.TryGetValue(assetName, out content))
            {
                _files[assetName] = content = Read(assetName);
            }

            return content;
        }

        private XmlContent Read(string assetName)
        {
            return _serializer.Load(GetPath(assetName));
        }

        private string GetPath(string assetName)
        {
            return Path.Combine(AppContext.BaseDirectory, _content.RootDirectory, assetName + ".xml");
        }
    }
}
