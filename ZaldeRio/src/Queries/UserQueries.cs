/*
 * GraphQL text for the signed-in user's profile and for signing in by email and password.
 */
using System;

namespace ZaldeRio.Queries
{
 public class UserQueries
  {
    /// <summary>
    /// Takes no variables, so the server decides which user "me" is. The reply carries role and
    /// access flags and the id lists of the user's collections, materials, models and printers.
    /// </summary>
    public const string GetUserProfile = @"query Me {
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
                                                hasOpenMaterialLicense
                                                modelCollectionIds
                                                materialCollectionIds
                                                materialIds
                                                modelIds
                                                printerIds
                                              }
                                            }";

    /// <summary>
    /// Passes email and password as variables rather than in the query text, and selects only the
    /// token from signIn.
    /// </summary>
    public const string LoginToLocalCloud = @"mutation SignIn($email: String!, $password: String!) 
            {
                signIn(email: $email, password: $password) {
                    token
                }
            }";
  }
}
