/*
 * Holds an object id with a float amount, serializable and shallow-copyable through two Clone
 * entry points.
 */
using System;

namespace JaltaBex.Shared.Dto.Entity {
    [Serializable]
    public class AmountObject: ICloneable {
        public string ObjectId;
        public float Amount;

        public AmountObject Clone() {
            return (AmountObject) this.MemberwiseClone();
        }

        /// <summary>
        /// Forwards to the typed Clone, so both copy paths give the same result.
        /// </summary>
        object ICloneable.Clone() {
            return this.Clone();
        }

        public override string ToString() {
            return $"ObjectId: {this.ObjectId}, Amount: {this.Amount}";
        }
    }
}
