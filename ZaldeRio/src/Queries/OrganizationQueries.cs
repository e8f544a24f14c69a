/*
 * GraphQL query for one organization by id, returning its name, cure unit limit and each user's
 * id, email and name; the leading line break in the verbatim string does not affect parsing.
 */
namespace ZaldeRio.Queries
{
  public class OrganizationQueries
  {
    public const string Get = @"
                          query Organization($id: ID!) {
                            organization(id: $id) {
                              id
                              name
                              cureUnitLimit
                              users {
                                id
                                email
                                name
                              }
                            }
                          }";
  }
}
