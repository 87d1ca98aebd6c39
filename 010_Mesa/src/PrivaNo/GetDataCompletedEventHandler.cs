/*
 * Delegate for a data-completed notification that carries plain EventArgs.
 */
using System;

namespace PrivaNo
{
    public delegate void GetDataCompletedEventHandler(object sender, System.EventArgs e);
}
