/*
 * GraphQL documents for cure profiles, each tying a cure unit id to a material id with overrides
 * for post-cure shrinkage compensation on X, Y and Z. Create, Update and Delete select the same
 * profile fields, and the two queries also select the linked material's id and name. The strings
 * are static fields, read by callers and sent with variables whose names match the ones declared
 * in each document.
 */
namespace ZaldeRio.Queries
{
    public class CureProfileQueries
    {
        /// <summary>
        /// cureUnitId, materialId and overrides are all required, and overrides must fit the
        /// server's cureOverridesInput type.
        /// </summary>
        public static string Create = @"
                mutation CreateCureProfile($cureUnitId: ID!, $materialId: ID!, $overrides: cureOverridesInput!) {
                    createCureProfile(cureUnitId: $cureUnitId, materialId: $materialId, overrides: $overrides) {
                        id
                        cureUnitId
                        materialId
                        creatorId
                        createdAt
                        modifiedAt
                        overrides {
                            postCureShrinkageCompensationX
                            postCureShrinkageCompensationY
                            postCureShrinkageCompensationZ
                        }
                    }
                }
            ";

        /// <summary>
        /// Selects the full profile in its response, the same field set that Create and Update
        /// return.
        /// </summary>
        public static string Delete = @"
                mutation DeleteCureProfile($id: ID!) {
                    deleteCureProfile(id: $id) {
                        id
                        cureUnitId
                        materialId
                        creatorId
                        createdAt
                        modifiedAt
                        overrides {
                            postCureShrinkageCompensationX
                            postCureShrinkageCompensationY
                            postCureShrinkageCompensationZ
                        }
                    }
                }
            ";

        /// <summary>
        /// Fetches one profile by id and also selects the nested material's id and name, which none
        /// of the mutations here request.
        /// </summary>
        public static string Get = @"
                query CureProfile($id: ID!) {
                    cureProfile(id: $id) {
                        id
                        cureUnitId
                        materialId
                        creatorId
                        createdAt
                        modifiedAt
                        overrides {
                            postCureShrinkageCompensationX
                            postCureShrinkageCompensationY
                            postCureShrinkageCompensationZ
                        }
                        material {
                            id
                            name
                        }
                    }
                }
            ";

        /// <summary>
        /// Same selection as Get, but it takes a required list of ids and returns a list.
        /// </summary>
        public static string GetMultiple = @"
                query CureProfiles($ids: [ID!]!) {
                    cureProfiles(ids: $ids) {
                        id
                        cureUnitId
                        materialId
                        creatorId
                        createdAt
                        modifiedAt
                        overrides {
                            postCureShrinkageCompensationX
                            postCureShrinkageCompensationY
                            postCureShrinkageCompensationZ
                        }
                        material {
                            id
                            name
                        }
                    }
                }
            ";

        /// <summary>
        /// Only overrides can be changed here. cureUnitId and materialId are not arguments, so this
        /// mutation cannot alter them.
        /// </summary>
        public static string Update = @"
                mutation UpdateCureProfile($id: ID!, $overrides: cureOverridesInput!) {
                    updateCureProfile(id: $id, overrides: $overrides) {
                        id
                        cureUnitId
                        materialId
                        creatorId
                        createdAt
                        modifiedAt
                        overrides {
                            postCureShrinkageCompensationX
                            postCureShrinkageCompensationY
                            postCureShrinkageCompensationZ
                        }
                    }
                }
            ";
    }
}
