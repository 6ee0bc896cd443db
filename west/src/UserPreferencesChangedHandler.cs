/*
 * Callback signature that carries the sender and the string key of the changed preference.
 */
namespace west
{
    public delegate void UserPreferencesChangedHandler(object sender, string key);
}
