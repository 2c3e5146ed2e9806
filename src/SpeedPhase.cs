/*
 * Stage values for a speed test, including Done and Error outcomes.
 */
namespace AtlasNebula
{
    enum SpeedPhase { Idle, Ping, Download, Upload, Done, Error }
}
