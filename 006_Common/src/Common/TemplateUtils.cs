/*
 * Creates game objects from template files under a parent, either synchronously or through
 * awaitable and cancellable paths. Both create methods first pass through preCreationCheck, so a
 * null parent, a missing file or an unreadable template gives null instead of an exception.
 * AsyncTemplateLoader wraps the async path in a fire-and-forget load. It hands the result to a
 * callback and destroys any object whose load was cancelled.
 */
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Common {
    public static class TemplateUtils {
        public static GameObject CreateObject(GameObject parent, string file, CreateOptions options = CreateOptions.Async) {
            // Returns null when the parent is null, the template file does not exist, or the
            // template cannot be read.
            TObject templateObject = preCreationCheck(parent, file);
            if (templateObject == null) {
                return null;
            }

            GameObject result = parent.AddGameObject(templateObject, options: options);
            if (result == null) {
                return null;
            }

            return result;
        }

        public static async Task<GameObject> CreateObjectAsync(GameObject parent, string file, CreateOptions options = CreateOptions.Async, CancellationToken cancellationToken = default) {
            TObject templateObject = preCreationCheck(parent, file);
            if (templateObject == null) {
                return null;
            }

            GameObject result = await parent.AddGameObjectAsync(templateObject, options: options, cancellationToken: cancellationToken);
            if (result == null) {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Runs the three checks in order so that TObject.FromFile only runs for a file that
        /// TemplateReader reports as present.
        /// </summary>
        static TObject preCreationCheck(GameObject parent, string file) {
            if (parent == null) {
                return null;
            }

            if (!TemplateReader.FileExists(file)) {
                return null;
            }

            TObject templateObject = TObject.FromFile(file);
            if (templateObject == null) {
                return null;
            }

            return templateObject;
        }

        /// <summary>
        /// The load starts inside the loader's constructor, so the returned object is already
        /// loading.
        /// </summary>
        public static AsyncTemplateLoader CreateTemplateLoader(GameObject parent, string template, System.Action<GameObject> callback, CreateOptions options = CreateOptions.Async) {
            return new AsyncTemplateLoader(parent, template, callback, options);
        }

        public class AsyncTemplateLoader {
            GameObject mLoadedObject;
            CancellationTokenSource source;

            public GameObject LoadedObject => mLoadedObject;

            /// <summary>
            /// An async void method runs synchronously up to its first await, so source is set
            /// before the constructor returns and Cancel can be called at once.
            /// </summary>
            public AsyncTemplateLoader(GameObject parent, string template, System.Action<GameObject> callback, CreateOptions options) {
                loadTemplateAsync(parent, template, callback, options);
            }

            async void loadTemplateAsync(GameObject parent, string template, System.Action<GameObject> callback, CreateOptions options) {
                source = new CancellationTokenSource();

                try {
                    mLoadedObject = await TemplateUtils.CreateObjectAsync(parent, template, options, source.Token);
                    // Cancellation can arrive after the object is created but before the await
                    // resumes. This check then destroys that object so it is not left orphaned
                    // under the parent.
                    if (source.Token.IsCancellationRequested) {
                        // Load was cancelled but returned before the Cancellation request could be honored.
                        mLoadedObject?.Destroy();
                        mLoadedObject = null;
                        return;
                    } else {
                        // The callback runs only when the load was not cancelled. It can receive
                        // null if preCreationCheck or the engine's creation failed.
                        callback(mLoadedObject);
                    }
                } catch (System.OperationCanceledException) {
                    // Load was cancelled
                    mLoadedObject?.Destroy();
                    mLoadedObject = null;
                }

                // The source is disposed and set to null once the load ends. A later Cancel then
                // finds no source and does nothing.
                source?.Dispose();
                source = null;
            }

            public void Cancel() {
                // Once an object has loaded, Cancel is ignored and that object is not destroyed.
                // After a failed load that gave null, it falls through to source?.Cancel.
                if (!LoadComplete()) {
                    source?.Cancel();
                }
            }

            public bool LoadComplete() {
                return mLoadedObject != null;
            }
        }
    }
}
