/*
 * A comma-delimited pair of electrode indices.
 */
using FileHelpers;
using System;
using System.ComponentModel.DataAnnotations;

namespace ObleTix.Data
{
    [DelimitedRecord(",")]
    public class ElectrodePair
    {
        /// <summary>
        /// These Range limits only apply when a DataAnnotations validator runs, and the
        /// constructors accept any value.
        /// </summary>
        [Range(0, 7)]
        public int E1;
        [Range(0, 7)]
        public int E2;

        public ElectrodePair()
        {
            this.E1 = 0;
            this.E2 = 0;
        }
        public ElectrodePair(int e1, int e2)
        {
            this.E1 = e1;
            this.E2 = e2;
        }

    }
}
