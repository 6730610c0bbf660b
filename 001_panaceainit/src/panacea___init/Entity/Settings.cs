/*
 * Holds a MachineConfiguration in a field named like its JSON section.
 */
namespace panacea___init.Entity
{
    class Settings
    {
        MachineConfiguration machine_configuration;
    }
}
