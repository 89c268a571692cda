/*
 * Outcomes of checking an access token; each member carries Description text except
 * StatusNotYetSet.
 */
using System.ComponentModel;

namespace Mapbox.Tokens
{
    public enum MapboxTokenStatus
    {
        [Description("The token is valid and active")]
        TokenValid,
        [Description("the token can not be parsed")]
        TokenMalformed,
        [Description("the signature for the token does not validate")]
        TokenInvalid,
        [Description("the token was temporary and expired")]
        TokenExpired,
        [Description("the token's authorization has been revoked")]
        TokenRevoked,
        /// <summary>
        /// Placed last, not at zero, so a default MapboxTokenStatus is TokenValid rather than
        /// StatusNotYetSet.
        /// </summary>
        StatusNotYetSet,
    }
}
