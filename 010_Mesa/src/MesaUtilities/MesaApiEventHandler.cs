using System;

namespace MesaUtilities
{
	// Delegates
    public delegate void MesaApiEventHandler(object sender, EventArgs e);
}
