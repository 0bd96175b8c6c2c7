using System;

namespace Galritra.Objects
{
    /// <summary>
    /// Raised deliberately by debug handlers of the console objects.
    /// </summary>
    public class MyException : Exception
    {
    }
}
