/*
 * Throws ArgumentNullException naming the argument when a required argument is null; any other
 * value passes.
 */
using System;

namespace TordeNia.Helpers
{
    public static class Guard
    {
        public static void ArgumentIsNotNull(object argument, string argumentName)
        {
            if (argument == null)
            {
                throw new ArgumentNullException(argumentName);
            }
        }
    }
}
