/*
 * Holds a machine's ward, floor, room and bed as private strings.
 */
namespace panacea___init.Entity
{
    class MachineConfiguration
    {
        private string ward;
        private string floor;
        private string room;
        private string bed;
    }
}
