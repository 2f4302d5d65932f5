/*
 * Editor component that writes a modular mesh file listing three body-part mesh paths. The head,
 * torso and legs path properties read and write one shared dictionary. The Generate verb checks
 * the output path, passes the dictionary's values to GenerateModularMesh and logs according to the
 * returned code, where null means success. GenerateModularMesh checks the array length, that every
 * input file exists and that an output path is given. It then builds an in-memory stream with one
 * path per line and copies it to the output asset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using Common;

namespace Game
{
    [Component("Minifig/Minifig Model Component")]
    public class MinifigModelGeneratorComponent : Component
    {
        [FileName("Head path", "*.bdae")]
        public string HeadPath
        {
            get { return mBodyParts[BodyPartType.Head]; }
            set { mBodyParts[BodyPartType.Head] = value; }
        }

        [FileName("Torso path", "*.bdae")]
        public string TorsoPath
        {
            get { return mBodyParts[BodyPartType.Torso]; }
            set { mBodyParts[BodyPartType.Torso] = value; }
        }

        [FileName("Legs path", "*.bdae")]
        public string LegsPath
        {
            get { return mBodyParts[BodyPartType.Legs]; }
            set { mBodyParts[BodyPartType.Legs] = value; }
        }

        [FileName("Output file", "*.mmesh", MustExist = false)]
        public string OutputFile { get; set; } = string.Empty;

        #region Generation error code
        public enum GenerationError
        {
            InvalidArrayLength = 0,
            InvalidInputFile,
            InvalidOutputFile
        }
        #endregion

        #region Component overrides
        protected override void OnCreate()
        {
        }
        #endregion

        #region Functions
        [Verb("Generate")]
        public void GenerateModularMeshFromEditor()
        {
            if (string.IsNullOrEmpty(OutputFile))
            {
                LogUtils.Error($"Cannot create output file \"{OutputFile}\"");
                return;
            }

            // A wrong extension only logs a warning, and generation still goes ahead.
            if (!OutputFile.EndsWith(".mmesh"))
            {
                LogUtils.Info("WARNING: Output file name is does not have a proper extension (\".mmesh\").");
            }

            var bodyParts = mBodyParts.Values.ToArray();
            GenerationError? result = GenerateModularMesh(bodyParts, OutputFile);
            switch (result)
            {
                case GenerationError.InvalidOutputFile:
                    LogUtils.Error($"Cannot create output file \"{OutputFile}\"");
                    return;
                case GenerationError.InvalidInputFile:
                    // Runs the same IsPathValid check again to name the first missing input file
                    // in the log.
                    var invalidFile = bodyParts.First(bp => !IsPathValid(bp));
                    LogUtils.Error($"Bdae file \"{invalidFile}\" doesn't exist! " +
                        "Cannot generate modular mesh.");
                    return;
            }

            // Null means success; any code not handled by the switch above, such as
            // InvalidArrayLength, reaches the generic error below.
            if (!result.HasValue)
            {
                LogUtils.Info($"Successfully stored modular mesh: \"{OutputFile}\"");
                return;
            }
            
            LogUtils.Error("Error during modular mesh generation");
        }

        private static bool IsPathValid(string path)
        {
            // A path counts as valid only when it is non-empty and GlfStream reports that it
            // exists, so the empty defaults in mBodyParts fail here.
            return !string.IsNullOrEmpty(path) && GlfStream.Exists(path);
        }

        public static GenerationError? GenerateModularMesh(string[] bodyParts, string outputFile)
        {
            GenerationError? result;
            // The checks run in this order, so a two-element array gives InvalidArrayLength even
            // if the output path is also empty.
            if (bodyParts.Length != 3)
            {
                result = GenerationError.InvalidArrayLength;
            }
            else if (!bodyParts.All(bp => IsPathValid(bp)))
            {
                result = GenerationError.InvalidInputFile;
            }
            else if (string.IsNullOrEmpty(outputFile))
            {
                result = GenerationError.InvalidOutputFile;
            }
            else
            {
                var outputStream = ConstructModularMeshStream(bodyParts);
                try
                {
                    using (var outFile = AssetStream.OpenWrite(outputFile))
                    {
                        outputStream.CopyTo(outFile);
                    }
                }
                catch (FileNotFoundException)
                {
                    return GenerationError.InvalidOutputFile;
                }

                result = null;
            }

            return result;
        }

        private static Stream ConstructModularMeshStream(string[] bodyParts)
        {
            // Each path goes on its own line, so head, torso and legs give three lines. The writer
            // is flushed so its buffered text reaches the memory stream, and the position is reset
            // to 0 so CopyTo reads from the start instead of copying nothing.
            MemoryStream mStream = new MemoryStream();
            StreamWriter mWriter = new StreamWriter(mStream);
            foreach (string bodyPart in bodyParts)
            {
                mWriter.WriteLine(bodyPart);
            }

            mWriter.Flush();
            mStream.Position = 0;
            return mStream;
        }
        #endregion

        #region Nested types
        private enum BodyPartType
        {
            Head,
            Torso,
            Legs
        }
        #endregion

        #region Members
        /// <summary>
        /// Backing store for the three path properties. It is pre-filled with empty strings so the
        /// getters always find their key and an unset path fails validation.
        /// </summary>
        private Dictionary<BodyPartType, string> mBodyParts = new Dictionary<BodyPartType, string>()
        {
            { BodyPartType.Head, string.Empty },
            { BodyPartType.Torso, string.Empty },
            { BodyPartType.Legs, string.Empty }
        };
        #endregion
    }
}
