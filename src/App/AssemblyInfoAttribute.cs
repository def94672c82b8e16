/*
 * Declares an attribute whose constructor takes one string and discards it.
 */
using System;

namespace App
{
    public class AssemblyInfoAttribute : System.Attribute
    {
        public AssemblyInfoAttribute(String str)
        {
        }
    }
    
}
