/*
 * Keeps a record of loaded swf files and decides when each may be unloaded. A file stays in use
 * while a registered type needs it, another recorded file lists it among its import paths, or it
 * carries an external dependency mark. Loading for a type or marking an external dependency adds
 * or updates a record; releasing a type or the mark removes the record once nothing holds it,
 * along with each import that in turn becomes unused, and then unloads those files by name. Reads
 * and changes of the record list, loads and unloads all happen under one lock object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace UserInterface
{
    public class UIGameSwfFileManager
    {
        /// <summary>
        /// One loaded file: its name, the files it imports, the types that requested it and the
        /// flag set by AddExternalDependency.
        /// </summary>
        private class SwfFileInfo
        {
            public string FileName { get; set; }
            public bool HasExternalDependencies { get; set; }
            public string[] ImportPaths { get; set; }
            /// <summary>
            /// The file followed by its imports, so CleanUpAll can unload both.
            /// </summary>
            public string[] FileNameAndImportPaths => Enumerable.Repeat(FileName, 1).Concat(ImportPaths).ToArray();
            public readonly List<Type> Types = new List<Type>();
        }

        readonly object mLockObject = new object();
        readonly List<SwfFileInfo> mSwfFileInfos = new List<SwfFileInfo>();


        public bool LoadResourcesForType(Type t)
        {
            if (t != null)
            {
                // Loading happens under the lock, as unloading does, so a cleanup can't unload the
                // file between its load and its record; a type whose file is already recorded is
                // merged into the existing entry rather than duplicated.
                lock (mLockObject)
                {
                    // A null result records nothing and makes the method return false.
                    var file = UIUtils.LoadSwfFileForType(t);

                    if (file != null)
                    {
                        var fileInfo = new SwfFileInfo
                        {
                            FileName = file.filename,
                            ImportPaths = file.GetImportPaths().ToArray()
                        };
                        fileInfo.Types.Add(t);

                        // Records are keyed by the loaded file's name, so types loading the same
                        // file share one entry; true is returned for a new and a merged load
                        // alike.
                        var current = mSwfFileInfos.Find(f => f.FileName == fileInfo.FileName);
                        if (current != null)
                        {
                            if (!current.Types.Contains(t))
                            {
                                current.Types.Add(t);
                            }
                        }
                        else
                        {
                            mSwfFileInfos.Add(fileInfo);
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        public bool CleanUpResourcesForType(Type t)
        {
            var success = false;

            IEnumerable<SwfFileInfo> filesToUnload = Enumerable.Empty<SwfFileInfo>();

            lock (mLockObject)
            {
                // IsLoaded takes the same lock again, which Monitor allows on the owning thread.
                // An unknown type returns false and changes nothing.
                if (IsLoaded(t))
                {
                    var entries = mSwfFileInfos.FindAll(f => f.Types.Contains(t));
                    LogUtils.Assert(entries.Count == 1, "There's more than one SwfFileInfo that has a type " + t.Name);
                    // Only the first matching record loses the type.
                    var entry = entries.First();

                    entry.Types.Remove(t);

                    // The file is kept while other types, importing files or an external mark
                    // still hold it; success is true either way.
                    if (!HasDependencies(entry, mSwfFileInfos))
                    {
                        filesToUnload = CleanUpFileWithoutUnload(entry);
                    }

                    success = true;
                }

                //unload the files, under the lock so that no load can record them meanwhile
                filesToUnload.ForEach(f => UIUtils.UnloadSwfFile(f.FileName));
            }

            return success;
        }

        //маркировка внешних зависимостей
        public bool AddExternalDependency(string swfFile)
        {
            // The load, like the lookup and the record, happens under the lock, as unloading does.
            lock (mLockObject)
            {
                var fileInfo = mSwfFileInfos.Find(f => f.FileName == swfFile);
                if (fileInfo != null)
                {
                    // An existing record only gets the mark; no load happens.
                    fileInfo.HasExternalDependencies = true;
                    return true;
                }

                // Если не будет закешированно, то попытка сначала загрузить файл
                var swf = UIUtils.LoadSwfFile(swfFile);

                if (swf != null)
                {
                    // A file loaded this way starts with no types, so only the mark keeps it.
                    var newFileInfo = new SwfFileInfo
                    {
                        FileName = swf.filename,
                        ImportPaths = swf.GetImportPaths().ToArray(),
                        HasExternalDependencies = true
                    };

                    // The lookup above ran under the same lock, so the file is not recorded yet.
                    mSwfFileInfos.Add(newFileInfo);
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        //внешние зависимости скинуты
        public bool RemoveExternalDependency(string swfFile)
        {
            IEnumerable<SwfFileInfo> filesToUnload = Enumerable.Empty<SwfFileInfo>();

            lock (mLockObject)
            {
                var fileInfo = mSwfFileInfos.Find(f => f.FileName == swfFile);
                if (fileInfo == null)
                {
                    return false;
                }

                // The mark stays cleared even when false is returned because types or imports
                // still hold the file.
                fileInfo.HasExternalDependencies = false;

                if (HasDependencies(fileInfo, mSwfFileInfos))
                {
                    return false;
                }

                if (fileInfo != null)
                {
                    filesToUnload = CleanUpFileWithoutUnload(fileInfo);
                }

                //unload the files, under the lock so that no load can record them meanwhile
                filesToUnload.ForEach(f => UIUtils.UnloadSwfFile(f.FileName));
            }

            return true;
        }

        public bool IsLoaded(Type t)
        {
            lock (mLockObject)
            {
                // Searches the types of every record, so a type counts as loaded whichever file
                // holds it.
                return mSwfFileInfos.SelectMany(f => f.Types).Contains(t);
            }
        }

        public void CleanUpAll()
        {
            string[] loadedFilesForUnLoad;

            lock (mLockObject)
            {
                // Import names are included even without records of their own, and Distinct
                // unloads each name once.
                loadedFilesForUnLoad = mSwfFileInfos.SelectMany(f => f.FileNameAndImportPaths).Distinct().ToArray();
                mSwfFileInfos.Clear();

                //unload the files, under the lock so that no load can record them meanwhile
                loadedFilesForUnLoad.ForEach(f => UIUtils.UnloadSwfFile(f));
            }
        }

        bool CleanUpFile(SwfFileInfo file)
        {
            IEnumerable<SwfFileInfo> filesToUnload = Enumerable.Empty<SwfFileInfo>();

            lock (mLockObject)
            {
                filesToUnload = CleanUpFileWithoutUnload(file);

                // unload the files, under the lock so that no load can record them meanwhile
                filesToUnload.ForEach(f => UIUtils.UnloadSwfFile(f.FileName));
            }

            // True only if the given file still had a record to remove.
            return filesToUnload.Any();
        }

        IEnumerable<SwfFileInfo> CleanUpFileWithoutUnload(SwfFileInfo fileToCleanUp)
        {
            var filesToUnload = CalculateFilesToUnload(fileToCleanUp);

            // Records are removed here and the chosen files returned; callers unload them while
            // still holding the lock.
            mSwfFileInfos.RemoveAll(f => filesToUnload.Contains(f));

            return filesToUnload;
        }

        IEnumerable<SwfFileInfo> CalculateFilesToUnload(SwfFileInfo file)
        {
            if (mSwfFileInfos.Contains(file))
            {
                LogUtils.Assert(file.Types.Any() == false, string.Format("Attempting to free swf file {0} that still has {1} types in use", file.FileName, file.Types.Count));
                LogUtils.Assert(mSwfFileInfos.SelectMany(f => f.ImportPaths).Contains(file.FileName) == false, "Attempting to free swf file " + file.FileName + " while there's at least one other swf file that has it in its import path");

                var filesToUnload = new List<SwfFileInfo> { file };
                SwfFileInfo unusedImport;
                // Except is recomputed on each pass, so chosen files no longer count as importers.
                // Example: A imports B and B imports C, none with types or marks; freeing A first
                // finds B unused, then C, whose only importer B is now excluded.
                while ((unusedImport = FindUnusedImport(filesToUnload, mSwfFileInfos.Except(filesToUnload))) != null)
                {
                    filesToUnload.Add(unusedImport);
                }

                return filesToUnload;
            }

            return Enumerable.Empty<SwfFileInfo>();
        }

        /// <summary>
        /// Returns the first active file imported by any candidate that nothing active still holds,
        /// or null when none is left, which ends the loop above.
        /// </summary>
        SwfFileInfo FindUnusedImport(IEnumerable<SwfFileInfo> candidatesForRemoval, IEnumerable<SwfFileInfo> activeFiles)
        {
            foreach (var candidateForRemoval in candidatesForRemoval)
            {
                foreach (var importPath in candidateForRemoval.ImportPaths)
                {
                    var importedFile = activeFiles.FirstOrDefault(f => f.FileName == importPath);
                    if (importedFile != null)
                    {
                        if (!HasDependencies(importedFile, activeFiles))
                        {
                            return importedFile;
                        }
                    }
                }
            }

            return null;
        }

        bool HasDependencies(SwfFileInfo fileInfo, IEnumerable<SwfFileInfo> activeFiles)
        {
            // Any one of the three holders keeps the file; activeFiles lets callers leave out
            // records already chosen for removal.
            return fileInfo.Types.Any() || activeFiles.SelectMany(f => f.ImportPaths).Contains(fileInfo.FileName) || fileInfo.HasExternalDependencies;
        }

    }
}
