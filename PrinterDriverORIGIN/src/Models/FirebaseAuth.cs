/*
 * Plain data holder whose property names follow a sign-in response's camelCase keys: identity, ID
 * token, refresh token and expiry, all kept as strings.
 */
namespace PrinterDriverORIGIN.Models
{
    public class FirebaseAuth
    {
        public string kind { get; set; }
        public string localId { get; set; }
        public string email { get; set; }
        public string displayName { get; set; }
        public string idToken { get; set; }
        public string registered { get; set; }
        public string refreshToken { get; set; }
        public string expiresIn { get; set; }
    }
}
