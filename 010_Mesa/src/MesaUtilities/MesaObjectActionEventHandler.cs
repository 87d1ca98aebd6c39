using System;

namespace MesaUtilities
{
	// Delegates
    public delegate void MesaObjectActionEventHandler(object sender, EventArgs e);
}
