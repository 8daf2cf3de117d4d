// Stand-in for the MicControl microphone plug-in (there is no microphone: the host sets loudness) and
// for Boo.Lang.Hash, Boo's hashtable.

public static class MicControl
{
    public static float loudness;
}

namespace Boo.Lang
{
    public class Hash : System.Collections.Hashtable
    {
    }
}
