/*
 * GraphQL query, taking no variables, that lists trays by name, length and width.
 */
namespace ZaldeRio.Queries
{
  public class TrayQueries
  {
    public const string GetAll = @"query trays {
                                              trays {
                                                name
                                                length
                                                width
                                              }
                                            }";
  }
}
