/*
 * Reads a JSON map from pack names to the files each pack holds, and answers which pack holds a
 * given file. ReadFile returns a ReadingResult with either the contents or an error code and
 * message when the file is missing, empty or cannot be deserialized. Stored paths and lookup paths
 * both go through DLCUtils.NormalizePath, so they compare in the same form.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Game
{
    public class DLCPacksContents
    {
        /// <summary>
        /// The expected JSON is an object whose "contents" property maps each pack name to an array
        /// of file names.
        /// </summary>
        private class DLCFileMapContents
        {
            public Dictionary<string, string[]> contents;
        }

        public class ReadingResult
        {
            public readonly DLCPacksContents PacksContents;
            public readonly ErrorCodes ErrorCode;
            public readonly string Message;

            public ReadingResult(DLCPacksContents packsContents, ErrorCodes errorCode, string message)
            {
                PacksContents = packsContents;
                ErrorCode = errorCode;
                Message = message;
            }
        }

        public enum ErrorCodes
        {
            Success = 0,
            CannotFindFile = 1,
            FileIsEmpty = 2,
            CannotDeserializeFile = 3,
        }

        public static ReadingResult ReadFile(string filename)
        {
            if (GlfStream.Exists(filename))
            {
                using (var stream = AssetStream.OpenRead(filename, false))
                {
                    // An unreadable stream or a length of zero gives FileIsEmpty, not a
                    // deserialization error.
                    if (stream.CanRead && stream.Length > 0)
                    {
                        byte[] bytes = new byte[stream.Length];
                        // The whole file is read with one Read call into a buffer of its full
                        // length, then decoded as UTF-8.
                        stream.Read(bytes, 0, (int)stream.Length);
                        string json = System.Text.Encoding.UTF8.GetString(bytes);
                        DLCPacksContents contents;
                        try
                        {
                            contents = new DLCPacksContents
                            {
                                mPackNameToContents = JsonConvert.DeserializeObject<DLCFileMapContents>(json).contents
                            };
                        }
                        catch (JsonException e)
                        {
                            return new ReadingResult(null, ErrorCodes.CannotDeserializeFile,
                                "Failed to deserialize packs contents file '" + filename + "': " + e.Message);
                        }

                        // Paths are normalized in place inside the deserialized arrays, so later
                        // lookups compare normalized strings only.
                        foreach (var kvp in contents.mPackNameToContents)
                        {
                            string[] filenames = kvp.Value;
                            for (int i = 0; i < filenames.Length; ++i)
                            {
                                filenames[i] = DLCUtils.NormalizePath(filenames[i]);
                            }
                        }
                        
                        // On success the message is an empty string and the error code is Success.
                        return new ReadingResult(contents, ErrorCodes.Success, string.Empty);
                    }
                    return new ReadingResult(null, ErrorCodes.FileIsEmpty,
                        "Packs contents file '" + filename + "' is empty");
                }
            }
            return new ReadingResult(null, ErrorCodes.CannotFindFile,
                "Packs contents file '" + filename + "' could not be found!");
        }
        
        private Dictionary<string, string[]> mPackNameToContents = new Dictionary<string, string[]>();

        /// <summary>
        /// Find a pack with the given file - lowest size pack is retrieved if several matches are found
        /// </summary>
        public string FindPackWithFile(string filename)
        {
            // The query is normalized the same way as the stored names, so equivalent spellings of
            // one path match.
            string normalizedFilename = DLCUtils.NormalizePath(filename);
            // Find all packs that satisfy the given filename
            string[] assetNames = mPackNameToContents
                .Where(pc => (pc.Value.FirstOrDefault(fn => fn == normalizedFilename) != null))
                .Select(pc => pc.Key).ToArray();

            // Return the one with the min size (returned automatically if only 1)
            return assetNames.Any() ? (assetNames.Length == 1 ? assetNames.First() : assetNames.MinBy(p => mPackNameToContents[p].Count())) : null;
        }

        public bool HasPackWithName(string packName)
        {
            return mPackNameToContents.ContainsKey(packName);
        }

        /// <summary>
        /// Retrieve file names from the given pack or return empty if not found
        /// </summary>
        public IEnumerable<string> GetPackContents(string packName)
        {
            // A pack name that is not known gives an empty sequence, never null.
            return mPackNameToContents.ContainsKey(packName) ? mPackNameToContents[packName] : Enumerable.Empty<string>();
        }
    }
}
