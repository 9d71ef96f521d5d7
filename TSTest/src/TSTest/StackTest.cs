/*
 * Declares an empty class whose constructor holds no state or logic.
 */
using System.Collections.Generic;
using NetworkLib;
using Toshiba;

// Toshiba Stack project
namespace TSTest
{
    public class StackTest
    {
        public StackTest()
        {
        }
    }
}
