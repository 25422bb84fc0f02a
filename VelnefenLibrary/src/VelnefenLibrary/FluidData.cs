/*
 * Unpacks a fluid's polynomial coefficients into fixed float tables indexed by temperature and
 * concentration degree, and returns null for any list that is missing or empty.
 */
using System;
using System.Net.Http.Headers;

using static PageTypeDefinition.ArticleFluid;

namespace VelnefenLibrary {
	public class FluidData {

		public static readonly int MAX_DEGREE_CONCENTRATION = 5;

		private FluidPolynomial Fluid { get; set; }

		public FluidData(FluidPolynomial fluid) {
			Fluid = fluid;
		}

		public float[] Density {
			get {
				float[] density = null;
				if(Fluid?.Density?.Length > 0) {
					density = new float[5 * 6];
					int n = 0;
					// The outer check ends at the start of a temperature row once the coefficients
					// are used up, and the remaining slots stay zero.
					for(int t = 0; t <= Fluid.Degree.DensityT && n < Fluid.Density.Length; t++) {
						for(int c = 0; c <= Fluid.Concentration.Degree.Density; c++) {
							density[Index(c, t)] = (float)Fluid.Density[n++];
						}
					}
				}
				return density;
			}
		}

		public float[] Enthalpy {
			get {
				float[] enthalpy = null;
				if(Fluid?.Enthalpy?.Length > 0) {
					enthalpy = new float[5 * 6];
					int n = 0;
					for(int t = 0; t <= Fluid.Degree.EnthalpyT && n < Fluid.Enthalpy.Length; t++) {
						for(int c = 0; c <= Fluid.Degree.EnthalpyC; c++) {
							enthalpy[Index(c, t)] = (float)Fluid.Enthalpy[n++];
						}
					}
				}
				return enthalpy;
			}
		}

		public float[] Freezing {
			get {
				float[] freezing = null;
				if(Fluid?.Freezing?.Length > 0) {
					freezing = new float[10];
					// Freezing coefficients are copied one to one into ten slots, and any unused
					// slots stay zero.
					for(int n = 0; n < Fluid.Freezing.Length; n++) {
						freezing[n] = (float)Fluid.Freezing[n];
					}
				}
				return freezing;
			}
		}

		/// <summary>
		/// The table is row-major with six slots per temperature degree, so concentration 2 at
		/// temperature 3 goes to 3 * 6 + 2 = 20.
		/// </summary>
		protected int Index(int concentration, int temperature) {
			return temperature * (MAX_DEGREE_CONCENTRATION + 1) + concentration;
		}
	}
}
