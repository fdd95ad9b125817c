public static class HostProgram
{
    public static void Main()
    {
    }
}
