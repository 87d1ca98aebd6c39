/*
 * Two single-member enums, each naming the grid-state registry setting for one grid kind.
 */
namespace Domain.Concrete {
    public enum CBGridRegistrySettings {
        CBGridState
    }
    public enum StandardGridRegistrySettings {
        StandardGridState
    }
}
