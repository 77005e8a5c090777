using System;

namespace LANVIREN
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
        }
    }
}
