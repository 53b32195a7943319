// The game's languages, named as the locale table's columns; the declaration order is the order
// of the language dropdown and the saved value.
namespace Evsalor.Locale
{
	public enum LanguageCode
	{
		en_US,
		pl_PL
	}
}
