/*
 * Declares an empty class with one container field left null.
 */
using System.ComponentModel;

namespace Config
{
    class FEIG
    {
        private System.ComponentModel.IContainer components = null;

        public FEIG()
        {
        }
    }
}
