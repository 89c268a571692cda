/*
 * Declares an empty internal class with no fields or methods.
 */
namespace Assets.WellaRo.EBook
{
	class eBookDataItem
	{
	}
}
