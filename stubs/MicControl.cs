// Stand-in for the MicControl microphone plug-in (there is no microphone: the host sets loudness).

public static class MicControl
{
    public static float loudness;
}
