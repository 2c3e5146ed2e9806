/*
 * Severity tags for report rows and issues, from unmarked through Bad.
 */
namespace AtlasNebula
{
    enum Level { None, Info, Good, Warn, Bad }
}
