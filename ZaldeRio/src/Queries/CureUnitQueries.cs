/*
 * GraphQL documents for cure units: create, delete, rename, and three reads. The reads nest each
 * unit's profiles with the same fields that CureProfileQueries.Get selects, including the
 * material's id and name. The mutations return only the unit's own fields. Variable names in each
 * string must match what callers send.
 */
namespace ZaldeRio.Queries
{
    /// <summary>
    /// Holds only static strings and no instance state, so members are read through the type.
    /// </summary>
    public class CureUnitQueries
    {
        /// <summary>
        /// published is a required Boolean here. Update takes only id and name, so this is the only
        /// document in the class that sets published.
        /// </summary>
        public static string Create = @"
                mutation CreateCureUnit($name: String!, $published: Boolean!) {
                    createCureUnit(name: $name, published: $published) {
                        id
                        name
                        organizationId
                        creatorId
                        createdAt
                        modifiedAt
                        published
                    }
                }
            ";

        /// <summary>
        /// Selects only unit-level fields, without the nested profiles.
        /// </summary>
        public static string Delete = @"
                mutation DeleteCureUnit($id: ID!) {
                    deleteCureUnit(id: $id) {
                        id
                        name
                        organizationId
                        creatorId
                        createdAt
                        modifiedAt
                        published
                    }
                }
            ";

        /// <summary>
        /// Fetches one unit by id with its profiles nested. Each profile's selection matches
        /// CureProfileQueries.Get field for field.
        /// </summary>
        public static string Get = @"
                query CureUnit($id: ID!) {
                    cureUnit(id: $id) {
                        id
                        name
                        organizationId
                        creatorId
                        createdAt
                        modifiedAt
                        published
                        profiles {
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
                }
            ";

        /// <summary>
        /// Takes a required, non-null list of ids and returns the same shape as Get for each unit.
        /// </summary>
        public static string GetMultiple = @"
                query CureUnits($ids: [ID!]!) {
                    cureUnits(ids: $ids) {
                        id
                        name
                        organizationId
                        creatorId
                        createdAt
                        modifiedAt
                        published
                        profiles {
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
                }
            ";

        /// <summary>
        /// Declares no variables, so nothing passed in decides which units come back. The set is
        /// chosen on the server side for the requesting user.
        /// </summary>
        public static string GetMultipleForUser = @"
                query UserCureUnits {
                    userCureUnits {
                        id
                        name
                        organizationId
                        creatorId
                        createdAt
                        modifiedAt
                        published
                        profiles {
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
                }
            ";

        /// <summary>
        /// Only the name can be changed. published and organizationId are not arguments of
        /// updateCureUnit in this document.
        /// </summary>
        public static string Update = @"
                mutation UpdateCureUnit($id: ID!, $name: String!) {
                    updateCureUnit(id: $id, name: $name) {
                        id
                        name
                        organizationId
                        creatorId
                        createdAt
                        modifiedAt
                        published
                    }
                }
            ";
    }
}
