/*
 * Numbers the outcomes an operation can report. OK is zero and every other member is an error code
 * from 1 to 72. Each value is set explicitly, so reordering or inserting lines does not shift
 * existing numbers, but a new code needs a fresh, unused number. Unlike most enums here, it has no
 * First or Last alias.
 */
namespace Manhattan
{
    public enum ResultCode
    {
        /// <summary>
        /// Zero is the only success value, and any nonzero code is an error.
        /// </summary>
        OK = 0,
        ErrorInternal = 1,
        ErrorObtainingContext = 2,
        ErrorInvalidParameter = 3,
        ErrorInterruptsNotSupportedOnODR = 4,
        ErrorInvalidClientId = 5,
        ErrorInvalidPandoraURL = 6,
        ErrorNotInitialized = 7,
        ErrorInitializationFailed = 8,
        ErrorInitializationInProgress = 9,
        ErrorAlreadyInitialized = 10,
        ErrorCheckUpdateInProgress = 11,
        ErrorCombinedMetaDataFileMissing = 12,
        ErrorInvalidMetaData = 13,
        ErrorInvalidMetaDataForGameVersion = 14,
        ErrorUpdatingMetaData = 15,
        ErrorDownloadingMetaData = 16,
        ErrorMissingIndex = 17,
        ErrorInvalidIndex = 18,
        ErrorInvalidTOC = 19,
        ErrorInvalidHashFile = 20,
        ErrorInvalidAsset = 21,
        ErrorForbidden = 22,
        ErrorAssetNotFoundOnServer = 23,
        ErrorDownloadingAsset = 24,
        ErrorInstallingAsset = 25,
        ErrorDecompressingAsset = 26,
        ErrorValidatingChunk = 27,
        ErrorInvalidAssetData = 28,
        ErrorInstallationInProgress = 29,
        ErrorDeletionInProgress = 30,
        ErrorAlreadyUninstalled = 31,
        ErrorDeletingAsset = 32,
        ErrorInvalidInput = 33,
        ErrorInvalidAssetSet = 34,
        ErrorInstallingAssetSet = 35,
        ErrorEmptyAssetSet = 36,
        ErrorDuplicateAsset = 37,
        ErrorInstallationCancelled = 38,
        ErrorDeletingAssetSet = 39,
        ErrorInvalidInstallation = 40,
        ErrorInvalidUninstallation = 41,
        ErrorNotStarted = 42,
        ErrorAlreadyStarted = 43,
        ErrorFinished = 44,
        ErrorAlreadyPaused = 45,
        ErrorAlreadySubscribed = 46,
        ErrorNotSubscribed = 47,
        ErrorSerializing = 48,
        /// <summary>
        /// Codes 49 through 63 all carry the ErrorDecompressing prefix and form one contiguous
        /// block.
        /// </summary>
        ErrorDecompressing = 49,
        ErrorDecompressingInvalidData = 50,
        ErrorDecompressingAllocatingMemory = 51,
        ErrorDecompressingInvalidCRC = 52,
        ErrorDecompressingUnsupported = 53,
        ErrorDecompressingInvalidParameter = 54,
        ErrorDecompressingInputEOF = 55,
        ErrorDecompressingOutputEOF = 56,
        ErrorDecompressingReading = 57,
        ErrorDecompressingWriting = 58,
        ErrorDecompressingProgress = 59,
        ErrorDecompressingFail = 60,
        ErrorDecompressingThread = 61,
        ErrorDecompressingInvalidArchive = 62,
        ErrorDecompressingMissingArchive = 63,
        /// <summary>
        /// Codes 64 to 67 cover file existence, space, reading and writing.
        /// </summary>
        ErrorFileDoesNotExist = 64,
        ErrorOutOfSpace = 65,
        ErrorReadingFile = 66,
        ErrorWritingFile = 67,
        ErrorNoConnection = 68,
        ErrorSlowConnection = 69,
        ErrorLocatingService = 70,
        ErrorJAsync = 71,
        /// <summary>
        /// 72 is the highest value, so a new code would start at 73.
        /// </summary>
        ErrorJWeb = 72,
    }
}
