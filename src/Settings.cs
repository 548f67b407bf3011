namespace SyvaRel
{
    /// <summary>
    /// User settings read from the registry at start.
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// 1 sends the desktop around the cursor to the phone in the mouse controller; the string
        /// value "ShowDesktop" set to "0" turns it off.
        /// </summary>
        public int ShowDesktop;

        public Settings()
        {
            AccessRegistry registry = new AccessRegistry();
            string showDesktop = registry.readRegistryString("HKEY_CURRENT_USER", "Software\\" + Constants.REGISTRY_KEY_NAME, "ShowDesktop");
            ShowDesktop = showDesktop == "0" ? 0 : 1;
        }
    }
}
