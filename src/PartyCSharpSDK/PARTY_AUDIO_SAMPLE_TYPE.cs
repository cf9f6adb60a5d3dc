/*
 * Audio sample types backed by uint, with INTEGER as 0 and FLOAT as 1.
 */
namespace PartyCSharpSDK{
public enum PARTY_AUDIO_SAMPLE_TYPE : uint{
PARTY_AUDIO_SAMPLE_TYPE_INTEGER = 0, 
PARTY_AUDIO_SAMPLE_TYPE_FLOAT = 1}}
