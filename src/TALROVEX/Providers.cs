/*
 * Lists the weather provider ids; their integer values are what the JSON formats store as
 * provider_id.
 */
using TALROVEX.Ow;
using TALROVEX.Utils;
using TALROVEX.WWO;

namespace TALROVEX
{
    public class Providers
    {
        public enum tproviders
        {
            DEFAULT = 0,
            PROVIDER_ANY = 999,
            PROVIDER_WWO_FREE = 1,
            PROVIDER_WWO_PREMIUM = 2,            
            PROVIDER_OPENWEATHER = (3)
        }

        
    }
}
