/*
 * GraphQL text for the model workflow, kept as verbatim string constants whose line breaks and
 * indentation the GraphQL parser ignores. Two mutations add a model by collection, file name and
 * volume, one uploads a file directly, and one starts processing by model id. All four return the
 * same core model fields with error details and a job count.
 */
using System;

namespace ZaldeRio.Queries
{
  public class ModelQueries
  {
    /// <summary>
    /// Sends the file in $file, typed as the server's Upload, with the model id and raw-mesh flag;
    /// $contentType has no "!", so it may be null or left out. The alias "size: fileSize" makes the
    /// response key "size", so code reading the result must look for size, not fileSize. This is
    /// the only mutation here that asks for the file size.
    /// </summary>
    public const string UploadModelOnPremise = @"mutation UploadModelOnPremise($file: Upload!, $isRawMesh: Boolean!, $modelId: String!, $contentType: String) {
        uploadModelOnPremise(file: $file, isRawMesh: $isRawMesh, modelId: $modelId, contentType: $contentType) {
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
          scale
          size: fileSize
          taskProgress
          thumbnailUrl
          uploadedAt
          modifiedAt
          volume
          x
          y
          z
          jobs {
            totalCount
          }
        }
      }";

        /// <summary>
        /// Takes the volume as String!, so a numeric volume such as ModelData.Volume has to be sent
        /// as text, for example 12.5 as "12.5". It also requests sliceUploadUrl, the only field
        /// that sets it apart from the on-premise variant.
        /// </summary>
        public const string AddModel = @"mutation AddModel($collectionId: String!, $fileName: String!, $volume: String!) {
                                            addModel(collectionId: $collectionId, fileName: $fileName, volume: $volume) {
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
                                              scale
                                              taskProgress
                                              thumbnailUrl
                                              uploadedAt
                                              modifiedAt
                                              volume
                                              x
                                              y
                                              z
                                              jobs {
                                                totalCount
                                              }
                                              sliceUploadUrl
                                            }
                                          }
                                          ";

        /// <summary>
        /// Same operation name, arguments and mutation field as AddModel, with the same selection
        /// minus sliceUploadUrl, so a response read with the AddModel shape simply lacks that
        /// field.
        /// </summary>
        public const string AddModelOnPremise = @"mutation AddModel($collectionId: String!, $fileName: String!, $volume: String!) {
                                            addModel(collectionId: $collectionId, fileName: $fileName, volume: $volume) {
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
                                              scale
                                              taskProgress
                                              thumbnailUrl
                                              uploadedAt
                                              modifiedAt
                                              volume
                                              x
                                              y
                                              z
                                              jobs {
                                                totalCount
                                              }
                                            }
                                          }
                                          ";

        /// <summary>
        /// Takes the model as ID! rather than the String! used by UploadModelOnPremise, plus the
        /// raw-mesh flag. The error block names error_stack, previous_state and friendlyError mix
        /// naming styles and must match the server's field names exactly, here as in the other
        /// three mutations.
        /// </summary>
        public const string ProcessModel = @"mutation ProcessModel($id: ID!, $isRawMesh: Boolean!) {
                                                processModel(id: $id, isRawMesh: $isRawMesh) {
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
                                                  scale
                                                  taskProgress
                                                  thumbnailUrl
                                                  uploadedAt
                                                  modifiedAt
                                                  volume
                                                  x
                                                  y
                                                  z
                                                  jobs {
                                                    totalCount
                                                  }
                                                }
                                              }
                                            ";
  }
}
