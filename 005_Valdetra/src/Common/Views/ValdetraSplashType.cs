/*
 * Declares splash types with explicit values starting at 1, so no member has the value 0.
 */
namespace Valdetra.Common.Views
{
	public enum ValdetraSplashType { Location = 1, Optimal = 2, Terrain = 3, Survey = 4 }
}
