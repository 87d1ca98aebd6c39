/*
 * Carries tree-view node collections together with an IsFinished flag and a NewStart integer.
 */
using MesaUtilities;
using System.Collections.Generic;

namespace ZenreZo.Models
{
    public class TreeViewModelInfo
    {
        public List<FileSystemNodeCollection> TreeViewNodes { get; set; }
        public bool IsFinished { get; set; }
        public int NewStart { get; set; }
    }
}
