/*
 * Runs collection operations against a GraphQL backend through the injected IQueryRunner, which is
 * the only shared state. Each public method builds an anonymous variables object, sends one of the
 * four embedded query or mutation texts with the caller's access token, and turns the outcome into
 * a GenericAPIResponse success or failure. GetDefualtModelCollectionAsync chains two calls: it
 * looks up the given ids and, when no collection carries the configured name, creates one. The
 * contents type travels as a lowercased string. When a caller leaves it out, the GraphQL text
 * defaults it to models.
 */
using ZaldeRio.Interfaces;
using ZaldeRio.Models;
using ZaldeRio.Models.Origin;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;

namespace ZaldeRio.Services
{
    internal class CollectionService : ICollectionService
    {
        /// <summary>
        /// The contents variable defaults to models, so a caller that sends only ids, as
        /// GetDefualtModelCollectionAsync does, gets model collections.
        /// </summary>
        private const string CollectionsQuery = "\r\n            query Collections($ids: [ID!]!, $contents: ContentsType! = models) {\r\n                collections(ids: $ids, contents: $contents) {\r\n                  id\r\n                  ids\r\n                  name\r\n                  published\r\n                  contents\r\n                  updatedAt\r\n                  printerType {\r\n                      printerType\r\n                      displayName\r\n                  }\r\n                  printerTypes {\r\n                      printerType\r\n                      displayName\r\n                  }\r\n                  segment\r\n                }\r\n         }";

        /// <summary>
        /// Old and new collection ids are nullable strings here, and the selection returns both
        /// collections so a caller can refresh each side after the move.
        /// </summary>
        private const string MoveEntityMutation = "\r\n            mutation MoveEntity($id: ID!, $newCollectionId: String, $oldCollectionId: String, $contents: ContentsType! = models)\r\n            {\r\n                moveEntity(id: $id, newCollectionId: $newCollectionId, oldCollectionId: $oldCollectionId, contents: $contents) \r\n                {\r\n                    oldCollection \r\n                    {\r\n                        id\r\n                        ids\r\n                        name\r\n                        contents\r\n                    }\r\n                    newCollection {\r\n                        id\r\n                        ids\r\n                        name\r\n                        contents\r\n                    }\r\n                    entityId\r\n                    contents\r\n                }\r\n            }";

        /// <summary>
        /// Shared by the default-collection path, which sends only a name and so gets models, and
        /// by CreateAsync, which passes an explicit contents value.
        /// </summary>
        private const string AddCollectionMutation = "\r\n             mutation AddCollection($name: String!, $contents: ContentsType! = models) {\r\n               addCollection(name: $name, contents: $contents) {\r\n                 id\r\n                 ids\r\n                 name\r\n                 contents\r\n                 updatedAt\r\n               }\r\n             }\r\n           ";

        private const string DeleteCollectionMutation = "\r\n              mutation DeleteCollection($id: ID!, $contents: ContentsType! = models) {\r\n                deleteCollection(id: $id, contents: $contents) {\r\n                  id\r\n                  ids\r\n                  name\r\n                  contents\r\n                }\r\n              }\r\n           ";

        private readonly IQueryRunner _graphqlService;

        public CollectionService(IQueryRunner graphqlQueryService)
        {
            // A missing runner fails at construction rather than at the first query.
            _graphqlService = graphqlQueryService ?? throw new ArgumentNullException(nameof(IQueryRunner));
        }

        public async Task<GenericAPIResponse<Collection>> GetDefualtModelCollectionAsync(IEnumerable<string> modelCollectionIds, string accessToken)
        {
            var collectionName = ConfigurationManager.AppSettings["OriginCollectionName"];

            // Check for Default Model Collection
            var response = await _graphqlService.SendQueryAsync<GetCollectionsResponse>(CollectionsQuery, new { ids = modelCollectionIds }, accessToken);

            // The null-conditional chain treats a failed lookup, a null payload and a missing name
            // alike, so each of them leads on to the add mutation below.
            var existingCollection = response?.Data?.Collections?.FirstOrDefault(c => c.Name == collectionName);

            if (existingCollection == null)
            {
                // Contents is omitted, so the new collection is created with the models default.
                var result = await _graphqlService.SendQueryAsync<AddCollectionResponse>(AddCollectionMutation, new { name = collectionName }, accessToken);

                if (!result.IsSuccess)
                {
                    return GenericAPIResponse<Collection>.Failed($"Failed at addCollection. Ex: {result.Errors}");
                }
                else
                {
                    // A success can still carry a null collection if the mutation returned no
                    // data.
                    return GenericAPIResponse<Collection>.Success(result.Data?.Collection);
                }
            }
            else
            {
                return GenericAPIResponse<Collection>.Success(existingCollection);
            }
        }

        public async Task<GenericAPIResponse<IEnumerable<Collection>>> GetCollectionsAsync(IEnumerable<string> modelCollectionIds, OriginCollectionType type, string accessToken)
        {
            // Rejected before any request is sent, since Unknown has no matching contents value.
            if (type == OriginCollectionType.Unknown)
            {
                return GenericAPIResponse<IEnumerable<Collection>>.Failed("OriginCollectionType is Unknown.");
            }

            // The enum name is lowercased to form the contents string, so each enum member name
            // must equal a schema ContentsType value apart from letter case.
            var response = await _graphqlService.SendQueryAsync<GetCollectionsResponse>(CollectionsQuery, new { ids = modelCollectionIds, contents = type.ToString().ToLower() }, accessToken);
            if (!response.IsSuccess)
            {
                return GenericAPIResponse<IEnumerable<Collection>>.Failed($"GetCollections query failed. Ex:{response.Errors}");
            }
            return GenericAPIResponse<IEnumerable<Collection>>.Success(response.Data.Collections);
        }

        public async Task<GenericAPIResponse<MoveToCollectionResponse>> MoveToCollection(string id, string oldCollectionId, string newCollectionId, string contents, string accessToken)
        {
            if (string.IsNullOrWhiteSpace(accessToken))
            {
                return GenericAPIResponse<MoveToCollectionResponse>.Failed("MoveToCollection has mandatory arguments: accessToken");
            }

            // The check is case-sensitive: "models" passes, while "Models" is refused before any
            // request.
            if (string.IsNullOrEmpty(contents) || !(new[] { "materials", "models" }).Contains(contents))
            {
                return GenericAPIResponse<MoveToCollectionResponse>.Failed("MoveToCollection has mandatory arguments: contents of type 'materials' or 'models'");
            }

            // The anonymous property names become the GraphQL variable names, so renaming one
            // breaks the mutation binding. The ids themselves are not validated here.
            var response = await _graphqlService.SendQueryAsync<MoveToCollectionResponse>(MoveEntityMutation, new { id, oldCollectionId, newCollectionId, contents }, accessToken);

            if (response.IsSuccess)
            {
                return GenericAPIResponse<MoveToCollectionResponse>.Success(response.Data);
            }

            // This is the only failure in the class tagged with ErrorCode.BadRequest.
            return GenericAPIResponse<MoveToCollectionResponse>.Failed($"MoveToCollection query failed. Ex:{response.Errors}", ErrorCode.BadRequest);
        }

        public async Task<GenericAPIResponse<Collection>> CreateAsync(CreateCollection model, string accessToken)
        {
            var response = await _graphqlService.SendQueryAsync<AddCollectionsResponse>(AddCollectionMutation, new { name = model.Name, contents = model.Type.ToString().ToLower() }, accessToken);
            if (!response.IsSuccess)
            {
                return GenericAPIResponse<Collection>.Failed($"Create Collection query failed. Ex:{response.Errors}");
            }
            return GenericAPIResponse<Collection>.Success(response.Data.Collection);
        }


        public async Task<GenericAPIResponse<bool>> DeleteAsync(DeleteCollection model, string accessToken)
        {
            var response = await _graphqlService.SendQueryAsync<DeleteCollectionsResponse>(DeleteCollectionMutation, new { id = model.Id, contents = model.Type.ToString().ToLower() }, accessToken);
            if (!response.IsSuccess)
            {
                return GenericAPIResponse<bool>.Failed($"Delete Collection query failed. Ex:{response.Errors}");
            }
            // Success always reports true and does not inspect the deleted collection returned by
            // the server.
            return GenericAPIResponse<bool>.Success(true);
        }
    }
}
