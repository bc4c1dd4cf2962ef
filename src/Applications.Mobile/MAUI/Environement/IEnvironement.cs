/*
 * Declares two string lookups: a parameterless start value and a product code found by key.
 */
namespace Applications.Mobile.MAUI
{
    public interface IEnvironement
    {
        string GetStart();
        string GetProductCode(string key);
    }
}
