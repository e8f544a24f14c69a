/*
 * Groups string and integer constants for the Origin side of the service: collection IDs, request
 * header names, Firebase storage names and numeric error codes.
 */
namespace ZaldeRio.Common
{
    public class OriginConsts
    {
        /// <summary>
        /// Fixed IDs for the shared and uncategorized material collections.
        /// </summary>
        public static readonly string MaterialSharedCollectionID = "shared";
        public static readonly string MaterialUncategorizedCollectionID = "uncategorized";

        /// <summary>
        /// Declared as const, so these header names can appear in attribute arguments and switch
        /// cases as well as in ordinary code.
        /// </summary>
        public class Headers
        {
            public const string OriginAuthorization = "o-token";
            public const string OriginPermissionsToken = "o-permissions";
            public const string OriginUserData = "o-user";
        }

        /// <summary>
        /// Storage bucket and path names; each path value is a single segment with no slash.
        /// </summary>
        public class Firebase
        {
            public const string BucketName = "YOUR_FIREBASE_BUCKET_NAME";
            public const string ModelsPath = "models";
            public const string SlicesPath = "slices";
            public const string SpecOverrideFileName = "specOverride.csv";
            public const string UsersPath = "users";
            public const string JobsPath = "jobs";
            public const string SpecOverridesPath = "spec_overrides";
        }

        /// <summary>
        /// Codes run from 1 to 15 with no gaps or repeats; ValidationValid (8) sits in the same
        /// range as the failure codes, so a nonzero code does not by itself mean failure.
        /// </summary>
        public class OriginApiErrors
        {
            public const int FileOpenedByAnotherProcess = 1;
            public const int UnableToUploadFileToServer = 2;
            public const int UnableToUpdateMaterialLayerSettings = 3;
            public const int UnableToClearMaterialLayerSettings = 4;
            public const int UserProfileInvalid = 5;
            public const int UnableToMoveMaterialToCollection = 6;
            public const int UnableToCopyMaterial = 7;
            public const int ValidationValid = 8;
            public const int ValidationOutOfTray = 9;
            public const int ValidationIntersectWithOther = 10;
            public const int UnableToFetchJsonFromCsvFile = 11;
            public const int UnableToGetPrintEstimation = 12;
            public const int UnableToUploadSliceStackFileToServer = 13;
            public const int UnableToProcessModel = 14;
            public const int UnableToDownloadCsvFile = 15;
        }
    }
}
