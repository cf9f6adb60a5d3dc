/*
 * Exposes language source data through a property that can be read and replaced.
 */
namespace I2.Loc{
public interface ILanguageSource{
LanguageSourceData SourceData { get; set; }}}
