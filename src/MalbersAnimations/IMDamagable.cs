/*
 * Applies damage that is described by a single DamageValues argument.
 */
namespace MalbersAnimations{
public interface IMDamagable{
void getDamaged(DamageValues DV);}}
