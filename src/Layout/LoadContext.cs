/*
 * Bundles a Document and a ChartRenderer as two public fields.
 */
using System.Windows;

namespace Layout
{
    class LoadContext
    {
        public Document Options;
        public ChartRenderer Handler;
    }
}
