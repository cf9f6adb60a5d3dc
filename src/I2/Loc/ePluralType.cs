/*
 * Plural categories numbered in declaration order, from Zero (0) to Plural (5).
 */
namespace I2.Loc{
public enum ePluralType{
Zero, One, Two, Few, Many, 
						Plural}}
