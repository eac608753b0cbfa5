namespace Monitoring
{
    /// <summary>
    /// Velikost a poloha oken, které si program pamatuje po dobu běhu (detail spisové značky).
    /// X a Y -1 znamenají, že poloha ještě nebyla uložena.
    /// </summary>
    public static class WindowSize
    {
        public static bool FOUNDSPISZN_FULLSCREEN = false;
        public static int FOUNDSPISZN_WIDTH = 900;
        public static int FOUNDSPISZN_HEIGHT = 700;
        public static int FOUNDSPISZN_X = -1;
        public static int FOUNDSPISZN_Y = -1;
    }
}
