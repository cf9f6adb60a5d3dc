/*
 * Audio source types backed by uint, with MICROPHONE as 0 and TEXT_TO_SPEECH as 1.
 */
namespace PartyCSharpSDK{
public enum PARTY_AUDIO_SOURCE_TYPE : uint{
PARTY_AUDIO_SOURCE_TYPE_MICROPHONE, PARTY_AUDIO_SOURCE_TYPE_TEXT_TO_SPEECH}}
