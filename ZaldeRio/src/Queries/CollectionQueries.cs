/*
 * GraphQL documents for collections, kept as constant strings that a client sends with its own
 * variables: listing collections by id, adding one, moving an entity between two collections, and
 * deleting one. Each operation declares $contents with a default of models, so callers may leave
 * it out.
 */
namespace ZaldeRio.Queries
{
    public class CollectionQueries
    {
        /// <summary>
        /// Takes a non-null list of ids. For each collection it asks for both a single printerType
        /// and a printerTypes list, each with printerType and displayName.
        /// </summary>
        public const string GetAll = @"
            query Collections($ids: [ID!]!, $contents: ContentsType! = models) {
                collections(ids: $ids, contents: $contents) {
                  id
                  ids
                  name
                  published
                  contents
                  updatedAt
                  printerType {
                      printerType
                      displayName
                  }
                  printerTypes {
                      printerType
                      displayName
                  }
                  segment
                }
         }";
        public const string Add = @"
             mutation AddCollection($name: String!, $contents: ContentsType! = models) {
               addCollection(name: $name, contents: $contents) {
                 id
                 ids
                 name
                 contents
                 updatedAt
               }
             }
           ";
        /// <summary>
        /// Both collection ids are nullable strings, while the entity id is a required ID. The
        /// result carries both collections' id, ids, name and contents, plus entityId, so one
        /// request shows the state of each side.
        /// </summary>
        public const string MoveToCollection = @"
            mutation MoveEntity($id: ID!, $newCollectionId: String, $oldCollectionId: String, $contents: ContentsType! = models)
            {
                moveEntity(id: $id, newCollectionId: $newCollectionId, oldCollectionId: $oldCollectionId, contents: $contents) 
                {
                    oldCollection 
                    {
                        id
                        ids
                        name
                        contents
                    }
                    newCollection {
                        id
                        ids
                        name
                        contents
                    }
                    entityId
                    contents
                }
            }";
        public const string Delete = @"
              mutation DeleteCollection($id: ID!, $contents: ContentsType! = models) {
                deleteCollection(id: $id, contents: $contents) {
                  id
                  ids
                  name
                  contents
                }
              }
           ";
    }
}
