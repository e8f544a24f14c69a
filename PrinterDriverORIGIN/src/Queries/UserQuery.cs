/*
 * Holds the GraphQL text that asks the service for the user behind the current token, along with
 * the ids of the printers, models, materials and collections that user can reach.
 */
namespace PrinterDriverORIGIN.Queries
{
    /// <summary>
    /// The user who owns the token; reads into UserInfoQuery.
    /// </summary>
    class UserQuery
    {
        /// <summary>
        /// OriginAPIService lists a user's printers from PrinterIds in this reply, so printerIds
        /// has to stay selected.
        /// </summary>
        public const string me = @"
                query Me {
                    me {
                      id
                      firebaseId
                      name
                      organizationId
                      isAdmin
                      isSuperAdmin
                      hasLayerOverridesRole
                      hasMaterialsAccess
                      hasPrintingProcessAccess
                      modelCollectionIds
                      materialCollectionIds
                      subscribedMaterialCollectionIds
                      subscribedMaterialIds
                      materialIds
                      modelIds
                      printerIds
                    }
                  }
                ";
    }
}
