/*
 * Exception that carries the number of the garden slot it concerns and puts that number in front
 * of the default string form.
 */
using System;

namespace JaltaBex.Shared.Bl
{
    public class GardenException : Exception
    {
        public int SlotNumber { get; set; }

        public GardenException(int slotNumber)
        {
            SlotNumber = slotNumber;
        }
        public GardenException(string message, int slotNumber) : base(message)
        {
            SlotNumber = slotNumber;
        }

        public override string ToString()
        {
            return $"SlotNumber={SlotNumber} " + base.ToString();
        }
    }
}
