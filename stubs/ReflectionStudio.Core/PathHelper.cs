// Plain stand-in for the shell's path helper: the program's own folder.
using System;

namespace ReflectionStudio.Core
{
    public static class PathHelper
    {
        public static string ApplicationPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }
    }
}
