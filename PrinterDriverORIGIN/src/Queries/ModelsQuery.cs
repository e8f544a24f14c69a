/*
 * Holds the GraphQL query that fetches several uploaded models at once by id, returning each
 * model's readiness, error details, mesh and thumbnail links, size and position.
 */
namespace PrinterDriverORIGIN.Queries
{
    public class ModelsQuery
    {

        /// <summary>
        /// ids must be a list with no null entries, though an empty list is allowed.
        /// GetModelsResponse maps only some of these fields, and the rest are dropped unless the
        /// serializer settings forbid missing members.
        /// </summary>
        public const string getModels = @"
                    query Models($ids: [ID!]!) {
                        models(ids: $ids) {
                          id
                          collectionId
                          hasError
                          error {
                            error
                            error_stack
                            previous_state
                            friendlyError
                          }
                          isReady
                          isQueued
                          meshUrl
                          name
                          ownerId
                          resolution {
                            height
                            width
                          }
                          scale
                          size
                          taskProgress
                          thumbnailUrl
                          uploadedAt
                          modifiedAt
                          volume
                          x
                          y
                          z
                        }
                      }
                    ";
    }
}
