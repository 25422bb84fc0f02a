/*
 * Fits least-squares polynomials in concentration and temperature to measured density and
 * heat-capacity data of glycol mixtures. It derives enthalpy coefficients from the heat-capacity
 * fit, and fits a concentration-only polynomial to freezing points, each taken as a
 * concentration's lowest measured temperature. SetMeasuredValues groups the input into a DataType
 * whose views all share the same sorted dictionaries. CalculateCoefficients then builds design
 * matrices and solves the normal equations with MathNet.Numerics. The CalculatePolynomialValues
 * overloads compare the fits with the measured points, and the Calculate…Values methods sample
 * curves, so calls must follow that order. Failures inside the calculation methods are caught into
 * LastException and LastErrorMessage and reported as a false return.
 */
using System;
using System.Linq;
#pragma warning disable 0219

namespace VelnefenLibrary
{
  /// <summary>
  /// Least squares polynomials for density, heat capacity, enthalpy and freezing point of glycol mixtures
  /// </summary>
  /// 
  /// <remarks>
  /// <p>
  /// Assumption regarding data set: independent variables C and T form a grid
  /// </p>
  /// <p>
  /// Solve ( x^T * x ) * c = ( x^T ) * y
  /// - x^T : transposed matrix x[m,n] .. x[n,m]
  /// 
  /// Three variations to calculate the coefficients
  /// - step by step inversion
  /// - Cholesky
  /// - LU
  /// </p>
  /// </remarks>
  public class GlycolPolynomial
  {
    public delegate void     DebugClearHandler();
    /// <summary>
    /// Callback for every text built by the Display overloads; when it is null the text still goes
    /// to System.Diagnostics.Debug.
    /// </summary>
    public delegate void     DebugTextHandler(string text);
    public        DebugClearHandler DebugCls  { get; set; }
    public        DebugTextHandler  DebugText { get; set; }

    /// <summary>
    /// Chains to the main constructor with null degrees, which PolynomialSpecification turns into
    /// 0/0, and a freezing-point degree of 0, so every fit made with this instance is a constant
    /// polynomial unless the degrees come from the other constructor.
    /// </summary>
    public GlycolPolynomial() : this(null, null, 0, EnumUnitDensity.kg_pro_m3, EnumUnitHeatCapacity.kJ_pro_kg_K) {}
    /// <summary>
    /// ConversionFactorVelnefen treats kg_pro_l, g_pro_cm3 and kg_pro_dm3 as the same magnitude,
    /// 1000 times kg_pro_m3; unknown (0) is the value of an unset field and is rejected by the
    /// conversion and ToString methods.
    /// </summary>
    public enum EnumUnitDensity
    {
      unknown   = 0,
      kg_pro_m3 = 1,
      kg_pro_l  = 2,
      g_pro_cm3 = 3,
      kg_pro_dm3 = 4
    }

    /// <summary>
    /// unknown (0) is rejected by ConversionFactorVelnefen and ToString; the other four have fixed
    /// conversion factors among each other, Wh_pro_kg_K being the target unit the DataType
    /// constructor converts to.
    /// </summary>
    public enum EnumUnitHeatCapacity
    {
      unknown      = 0,
      kWh_pro_kg_K = 1,
      kJ_pro_kg_K  = 2,
      kcal_pro_kg_K= 3,
      Wh_pro_kg_K = 4
    }

    // Default polynomial degrees
    public static readonly byte PolynomialDegreeDensityC = 5;
    /// <summary>
    /// Each Max value equals its default degree, except heat capacity in temperature, whose maximum
    /// is one higher than its default.
    /// </summary>
    public static readonly byte MaxPolynomialDegreeDensityC = PolynomialDegreeDensityC;

    public static readonly byte PolynomialDegreeDensityT = 4;
    public static readonly byte MaxPolynomialDegreeDensityT = PolynomialDegreeDensityT;

    public static readonly byte PolynomialDegreeHeatCapacityC = PolynomialDegreeDensityC;
    public static readonly byte MaxPolynomialDegreeHeatCapacityC = PolynomialDegreeHeatCapacityC;

    /// <summary>
    /// One below the density temperature degree, 4 - 1 = 3; integrating it in CalculateCoefficients
    /// raises the enthalpy temperature degree back to 4, with defaults giving (5 + 1) * (3 + 1) =
    /// 24 heat-capacity and 6 * 5 = 30 enthalpy coefficients.
    /// </summary>
    public static readonly byte PolynomialDegreeHeatCapacityT = (byte)(PolynomialDegreeDensityT - 1);
    public static readonly byte MaxPolynomialDegreeHeatCapacityT = PolynomialDegreeDensityT;

    /// <summary>
    /// The freezing-point polynomial depends on concentration only, so fitting it with degree 7
    /// needs at least 8 distinct concentrations.
    /// </summary>
    public static readonly byte PolynomialDegreeFreeingPointF = 7;
    public static readonly byte MaxPolynomialDegreeFreeingPointC = PolynomialDegreeFreeingPointF;

    /// <summary>
    /// Chooses how the protected CalculateCoefficients solves the normal equations (AᵀA)c = Aᵀy:
    /// explicit inverse, Cholesky factorisation or LU factorisation.
    /// </summary>
    public enum EnumMatrixDecompositions
    {
      StepByStep = 0,
      Cholesky,
      LU
    }

    /// <summary>
    /// Minimum/maximum pair; DataType and ConcentrationData widen or narrow its fields in place
    /// while data arrive.
    /// </summary>
    public class ExtremaType<T>
    {
      public T Minimum;
      public T Maximum;
    } // public class Extrema<T>

    /// <summary>
    /// Groups a polynomial with a fixed concentration and temperature step; the protected setters
    /// leave both values fixed after construction for any code outside a subclass.
    /// </summary>
    public class ChartDataType
    {
      public GlycolPolynomial Polynomial;
      public double           Concentration { get; protected set; }
      public double           TemperatureStepWidth { get; protected set; }

      public ChartDataType(GlycolPolynomial polynomial, double concentration, double temperatureStepWidth)
      {
        this.Polynomial           = polynomial;
        this.Concentration        = concentration;
        this.TemperatureStepWidth = temperatureStepWidth;
      }
    } // public class ChartDataType

    /// <summary>
    /// Values, that are inserted into polynomial
    /// </summary>
    public class InputValueType
    {
      public double Concentration { get; private set; }
      public double Temperature   { get; private set; }
      /// <summary>
      /// Each measured quantity keeps the value as read and the value after unit conversion; only
      /// the converted one reaches the fitted vectors.
      /// </summary>
      public MeasuredValueType Density     { get; private set; }
      public MeasuredValueType HeatCapacity { get; internal set; }

      // **** CONSTRUCTOR ****************************
      public InputValueType(double concentration, double temperature, double densityOriginal, double densityConverted, double heatCapacityOriginal, double heatCapacityConverted)
      {
        this.Concentration  = concentration;
        this.Temperature    = temperature;
        this.Density        = new MeasuredValueType(densityOriginal, densityConverted);
        this.HeatCapacity   = new MeasuredValueType(heatCapacityOriginal, heatCapacityConverted);
      } // public InputValueType(...)
    } // public class InputValueType

    /// <summary>
    /// Degree of polynomial function (determines number of parameters to be calculated)
    /// </summary>
    public class PolynomialDegree
    {
      /// <summary>
      /// A degree n means powers 0..n, so a pair (nC, nT) yields (nC + 1) * (nT + 1) polynomial
      /// coefficients; the setters are private, so a degree object does not change after
      /// construction.
      /// </summary>
      public byte Concentration { get; private set; }
      public byte Temperature   { get; private set; }
      // **** CONSTRUCTOR ****************************
      public PolynomialDegree(byte concentration, byte temperature)
      {
        this.Concentration  = concentration;
        this.Temperature    = temperature;
      }
    } // public class PolynomialDegree

    /// <summary>
    /// Degrees for the three fits; the fields are public and may be replaced, which is why
    /// DegreesDiffer still checks for null.
    /// </summary>
    public class PolynomialSpecification
    {
        public PolynomialDegree DegreeDensity;
        public PolynomialDegree DegreeHeatCapacity;
        public byte DegreeFreezingPoint;

        public PolynomialSpecification(PolynomialDegree density, PolynomialDegree thermalCapacity, byte freezingPoint)
      {
        // A null argument becomes degree 0/0; a non-null one is copied into a new PolynomialDegree
        // instead of being shared with the caller.
        this.DegreeDensity       = null == density         ? new PolynomialDegree(0, 0) : new PolynomialDegree(density.Concentration          , density.Temperature          );
        this.DegreeHeatCapacity  = null == thermalCapacity ? new PolynomialDegree(0, 0) : new PolynomialDegree(thermalCapacity.Concentration, thermalCapacity.Temperature);
        this.DegreeFreezingPoint = freezingPoint;
      }
     
      /// <summary>
      /// False only when both degree objects exist and agree in concentration and temperature; in
      /// that case CalculateCoefficients and CalculatePolynomialValues reuse the density matrix or
      /// variable vector for heat capacity instead of building a second one.
      /// </summary>
      public bool DegreesDiffer
      {
        get
        {
          return (
            (null  != this.DegreeDensity)
            &&
            (null  != this.DegreeHeatCapacity)
            &&
            (this.DegreeHeatCapacity.Concentration == this.DegreeDensity.Concentration)
            &&
            (this.DegreeHeatCapacity.Temperature   == this.DegreeDensity.Temperature)
          ) ? false : true;
        } // get
      } // public bool DegreesDiffer
    } // public class PolynomialSpecification

    /// <summary>
    /// Calculated parameters that describe the polynomials
    /// </summary>
    public class PolynomialCoefficients
    {
      /// <summary>
      /// Coefficient index j * (nC + 1) + i belongs to C^i T^j, the layout CalculateVariableVector
      /// produces; e.g. with nC = 5, index 7 is C^1 T^1.
      /// </summary>
      public MathNet.Numerics.LinearAlgebra.Vector<double> Density       { get; set; }
      /// <summary>
      /// Same layout as HeatCapacity with one more temperature block, filled in by
      /// CalculateCoefficients from the heat-capacity coefficients.
      /// </summary>
      public MathNet.Numerics.LinearAlgebra.Vector<double> Enthalpy      { get; set; }
      public MathNet.Numerics.LinearAlgebra.Vector<double> HeatCapacity  { get; set; }
      /// <summary>
      /// Either one element holding the single measured freezing point, or nF + 1 coefficients of
      /// the powers C^0 .. C^nF.
      /// </summary>
      public MathNet.Numerics.LinearAlgebra.Vector<double> FreezingPoint { get; set; }
      /// <summary>
      /// Clear zeroes the entries but keeps each vector and its length, so Count-based checks
      /// elsewhere still see the old sizes; null vectors are skipped.
      /// </summary>
      public void Reset()
      {
       this.Density?.Clear();
       this.Enthalpy?.Clear();
       this.HeatCapacity?.Clear();
       this.FreezingPoint?.Clear();
      } // public void Reset()
    } // public static class PolynomialCoefficients

    /// <summary>
    /// Computes deviations on demand from the current state of the referenced ValueType, so it
    /// follows later changes of Calculated without being rebuilt.
    /// </summary>
    public class DeviationInfo
    {
      /// <summary>
      /// Selects which measured value serves as reference; Invalid makes every deviation NaN, the
      /// state ClearCalculated puts values in.
      /// </summary>
      public enum To : int
      {
        Invalid  = 0,
        Input    = 1,
        Converted= 2
      }
      private ValueType Data;
      private To        BasedOn;
      public double    Absolute
      {
        get { return AbsoluteFrom(BasedOn); }
      }
      public double    Percent
      {
        get { return PercentFrom(BasedOn); }
      }
      public DeviationInfo(ValueType data, To basedOn)
      {
        this.Data    = data;
        this.BasedOn = basedOn;
      }

      public double AbsoluteFrom(To basedOn)
      {
        if (To.Invalid == basedOn) return Double.NaN;
        // Calculated minus reference; any basis other than Converted uses Input, e.g. calculated
        // 1.05 against a reference of 1.00 gives 0.05.
        return Data.Calculated - ((To.Converted == basedOn)
                 ? Data.Measured.Converted
                 : Data.Measured.Input);
      }

      public double PercentFrom(To basedOn)
      {
        if (To.Invalid == basedOn) return Double.NaN;
        double value = (To.Converted == basedOn)
          ? Data.Measured.Converted
          : Data.Measured.Input;
        // Relative deviation in percent: 100 * (1.05 - 1.00) / 1.00 = 5; a zero reference yields 0
        // instead of a division by zero.
        return 0 != value
          ? 100.0 * (Data.Calculated - value) / value
          : 0;
      }
    } // public class DeviationInfo

    /// <summary>
    /// Pairs the value as read (Input) with the value after unit conversion (Converted); the fits
    /// and chart lists read Converted, deviations may use either.
    /// </summary>
    public class MeasuredValueType
    {
      public MeasuredValueType(double input, double converted)
      {
        this.Input     = input;
        this.Converted = converted;
      } // public MeasuredValueType(...)
      public double Input     { get; protected set; }
      public double Converted { get; protected set; }
    } // public class MeasuredValueType

    /// <summary>
    /// One measured point together with the polynomial value computed for it; Deviation stays null
    /// until SetPolynomialValue runs for the first time.
    /// </summary>
    public class ValueType
    {
      /// <summary>
      /// For values without a unit conversion, such as freezing points, input and converted are the
      /// same number.
      /// </summary>
      public ValueType(double input) : this(input, input) { }
      public ValueType(double input, double converted)
      {
        Measured = new MeasuredValueType(input, converted);
      }
      /// <summary>
      /// Each call replaces Calculated and creates a new DeviationInfo bound to this instance, so
      /// Deviation refers to the latest value and basis.
      /// </summary>
      public void SetPolynomialValue(double value, DeviationInfo.To basedOn)
      {
        Calculated = value;
        Deviation = new DeviationInfo(this, basedOn);
      } // public void SetPolynomialValue()
      public MeasuredValueType Measured   { get; protected set; }
      public double Calculated { get; protected set; }
      public DeviationInfo Deviation  { get; protected set; }
    } // public class ValueType

    /// <summary>
    /// Read-only projection of a sorted dictionary held by reference; each property builds a new
    /// list in ascending key order on every read, and returns null, not an empty list, when the
    /// dictionary is null or empty.
    /// </summary>
    public class ListXY
    {
      private System.Collections.Generic.SortedDictionary<double, ValueType> Data;
      public System.Collections.Generic.List<(double X, double Y)> Measured
      {
        get
        {
          System.Collections.Generic.List<(double X, double Y)> MeasuredData = null;
          if (0 < Data?.Count)
          {
            MeasuredData = new System.Collections.Generic.List<(double X, double Y)>(Data.Count);
            foreach (var point in Data)
            {
              MeasuredData.Add((point.Key, point.Value.Measured.Converted));
            } // foreach
          } // if

          return MeasuredData;
        } // get
      } // public System.Collections.Generic.List<double, double> Measured

      public System.Collections.Generic.List<(double X, double Y)> Calculated
      {
        get
        {
          System.Collections.Generic.List<(double X, double Y)> CalculatedData = null;
          if (0 < Data?.Count)
          {
            CalculatedData = new System.Collections.Generic.List<(double X, double Y)>(Data.Count);
            foreach (var point in Data)
            {
              CalculatedData.Add((point.Key, point.Value.Calculated));
            } // foreach
          } // if
          
          return CalculatedData;
        } // get
      } // public System.Collections.Generic.List<double, double> Calculated

      public ListXY(System.Collections.Generic.SortedDictionary<double, ValueType> data)
      {
        this.Data = data;
      } // public ListXY(...)
    } // public class ListXY

    /// <summary>
    /// Same projection as ListXY without the keys, again rebuilt on each read and null for a null
    /// or empty dictionary.
    /// </summary>
    public class ListY
    {
      private System.Collections.Generic.SortedDictionary<double, ValueType> Data;
      public System.Collections.Generic.List<double> Measured
      {
        get
        {
          System.Collections.Generic.List<double> measured = null;
          if (0 < Data?.Count)
          {
            int entities = Data.Count;
            measured = new System.Collections.Generic.List<double>(entities);
            foreach (var point in Data.Values)
            {
              measured.Add(point.Measured.Converted);
            }
          } // if
          return measured;
        } // get
      } // public System.Collections.Generic.List<double> Measured

      public System.Collections.Generic.List<double> Calculated
      {
        get
        {
          System.Collections.Generic.List<double> calculated = null;
          if (0 < Data?.Count)
          {
            int entities = Data.Count;
            calculated = new System.Collections.Generic.List<double>(entities);
            foreach (var point in Data.Values)
            {
              calculated.Add(point.Calculated);
            }
          } // if
          return calculated;
        } // get
      } // public System.Collections.Generic.List<double> Calculated

      public ListY(System.Collections.Generic.SortedDictionary<double, ValueType> data)
      {
        this.Data = data;
      } // public ListY(...)
    } // public class ListY

    /// <summary>
    /// Concatenates the per-concentration data into flat vectors: ascending concentration, and
    /// within each concentration ascending temperature. That is the order of DataType.VariablesCT,
    /// so element k of these vectors matches row k of the design matrix built from VariablesCT.
    /// </summary>
    public class FlatData
    {
      /// <summary>
      /// Held by reference to DataType.Concentrations, so points added later are included on the
      /// next read.
      /// </summary>
      private System.Collections.Generic.SortedDictionary<double, ConcentrationData> Data;

      public MathNet.Numerics.LinearAlgebra.Vector<double> DensityMeasured
      {
        get
        {
          MathNet.Numerics.LinearAlgebra.Vector<double> Result = null;
          if (0 < Data?.Count)
          {
            System.Collections.Generic.List<double> Temp = new System.Collections.Generic.List<double>();
            foreach (ConcentrationData entry in this.Data.Values)
            {
              // Each ConcentrationData is created with one entry, so Values() returns a list here
              // rather than null.
              Temp.AddRange(entry.Details.Density.Measured.Values());
            }
            Result = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.DenseOfArray(Temp.ToArray());
          }

          return Result;
        } // get
      } // public System.Collections.Generic.List<double> DensityMeasured

      public MathNet.Numerics.LinearAlgebra.Vector<double> HeatCapacityMeasured
      {
        get
        {
          MathNet.Numerics.LinearAlgebra.Vector<double> Result = null;
          if (0 < Data?.Count)
          {
            System.Collections.Generic.List<double> Temp = new System.Collections.Generic.List<double>();
            foreach (ConcentrationData entry in this.Data.Values)
            {
              Temp.AddRange(entry.Details.HeatCapacity.Measured.Values());
            }
            Result = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.DenseOfArray(Temp.ToArray());
          }

          return Result;
        } // get
      } // public System.Collections.Generic.List<double> HeatCapacityMeasured

      /// <summary>
      /// Calculated values read 0 until CalculatePolynomialValues has run, since ValueType starts
      /// at 0 and ClearCalculated resets to 0.
      /// </summary>
      public MathNet.Numerics.LinearAlgebra.Vector<double> DensityCalculated
      {
        get
        {
          MathNet.Numerics.LinearAlgebra.Vector<double> Result = null;
          if (0 < Data?.Count)
          {
            System.Collections.Generic.List<double> Temp = new System.Collections.Generic.List<double>();
            foreach (ConcentrationData entry in this.Data.Values)
            {
              Temp.AddRange(entry.Details.Density.Calculated.Values());
            }
            Result = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.DenseOfArray(Temp.ToArray());
          }
          
          return Result;
        } // get
      } // public System.Collections.Generic.List<double> DensityCalculated

      public MathNet.Numerics.LinearAlgebra.Vector<double> HeatCapacityCalculated
      {
        get
        {
          MathNet.Numerics.LinearAlgebra.Vector<double> Result = null;
          if (0 < Data?.Count)
          {
            System.Collections.Generic.List<double> Temp = new System.Collections.Generic.List<double>();
            foreach (ConcentrationData entry in this.Data.Values)
            {
              Temp.AddRange(entry.Details.HeatCapacity.Calculated.Values());
            }
            Result = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.DenseOfArray(Temp.ToArray());
          }
          
          return Result;
        } // get
      } // public System.Collections.Generic.List<double> HeatCapacityCalculated

      /// <summary>
      /// One tuple per measured point in the same order as the vectors above, carrying both the
      /// input and the converted value of density and heat capacity.
      /// </summary>
      public System.Collections.Generic.List<(double c, double t, (double d, double dp) d, (double h, double hp) h)> ToList()
      {
        System.Collections.Generic.List<(double c, double t, (double d, double dp) d, (double h, double hp) h)> 
          result = null;
        if (0 < Data?.Count)
        {
          result = new System.Collections.Generic.List<(double c, double t, (double d, double dp) d, (double h, double hp) h)>();
          foreach (ConcentrationData a in this.Data.Values)
          {
            foreach (var b in a.SortedData)
            {
              result.Add((
                a.Concentration,
                b.Key,
                (b.Value.Item1.Measured.Input, b.Value.Item1.Measured.Converted),
                (b.Value.Item2.Measured.Input, b.Value.Item2.Measured.Converted)
              ));
            }
          }
        } // if
        return result;
      } // public System.Collections.Generic.List<(double,double,(double,double),(double,double))> ToList()

      public FlatData(System.Collections.Generic.SortedDictionary<double, ConcentrationData> data)
      {
        this.Data = data;
      } // public FlatData(...)
    } // public class FlatData

    /// <summary>
    /// View over either the (density, heat capacity) tuples of one concentration or the
    /// freezing-point dictionary, chosen by the constructor; Selection picks the tuple half, and a
    /// selection that does not fit the supplied dictionary finds a null field and returns null.
    /// </summary>
    public class DetailsMeasuredType
    {
      protected System.Collections.Generic.SortedDictionary<double, (ValueType, ValueType)> Tuples;
      protected System.Collections.Generic.SortedDictionary<double, ValueType> Figures;
      protected DataDetailsType.EnumSelection Selection;

      public DetailsMeasuredType(System.Collections.Generic.SortedDictionary<double, (ValueType, ValueType)> tuples, DataDetailsType.EnumSelection selection)
      {
        this.Tuples    = tuples;
        this.Selection = selection;
      } // public DetailsMeasuredType(...)

      public DetailsMeasuredType(System.Collections.Generic.SortedDictionary<double, ValueType> figures, DataDetailsType.EnumSelection selection)
      {
        this.Figures   = figures;
        this.Selection = selection;
      } // public DetailsMeasuredType(...)

      /// <summary>
      /// Returns (key, converted measured value) pairs in key order; null when the chosen
      /// dictionary is null or empty, and an undefined Selection value throws
      /// ArgumentOutOfRangeException.
      /// </summary>
      public System.Collections.Generic.List<(double,double)> Points()
      {
        System.Collections.Generic.List<(double,double)> measured = null;
        switch(this.Selection)
        {
          case DataDetailsType.EnumSelection.Density:
            if (0 < this.Tuples?.Count)
            {
              measured = new System.Collections.Generic.List<(double, double)>();
              foreach(var data in this.Tuples)
              {
                measured.Add((data.Key, data.Value.Item1.Measured.Converted));
              }
            } // if
            break;
          case DataDetailsType.EnumSelection.HeatCapacity:
            if (0 < this.Tuples?.Count)
            {
              measured = new System.Collections.Generic.List<(double, double)>();
              foreach (var data in this.Tuples)
              {
                measured.Add((data.Key, data.Value.Item2.Measured.Converted));
              }
            } // if
            break;
          case DataDetailsType.EnumSelection.Freezing:
            if (0 < this.Figures?.Count)
            {
              measured = new System.Collections.Generic.List<(double, double)>();
              foreach (var data in this.Figures)
              {
                measured.Add((data.Key, data.Value.Measured.Converted));
              } // foreach
            } // if
            break;
          default:
            throw new System.ArgumentOutOfRangeException();
        } // switch
        return measured;
      } // public System.Collections.Generic.List<(double,double)> Points()

      /// <summary>
      /// Same as Points without the keys; FlatData concatenates these lists into the measured
      /// vectors used for fitting.
      /// </summary>
      public System.Collections.Generic.List<double> Values()
      {
        System.Collections.Generic.List<double> measured = null;
        switch (this.Selection)
        {
          case DataDetailsType.EnumSelection.Density:
            if (0 < this.Tuples?.Count)
            {
              measured = new System.Collections.Generic.List<double>();
              foreach (var data in this.Tuples)
              {
                measured.Add(data.Value.Item1.Measured.Converted);
              }
            } // if
            break;
          case DataDetailsType.EnumSelection.HeatCapacity:
            if (0 < this.Tuples?.Count)
            {
              measured = new System.Collections.Generic.List<double>();
              foreach (var data in this.Tuples)
              {
                measured.Add(data.Value.Item2.Measured.Converted);
              }
            } // if
            break;
          case DataDetailsType.EnumSelection.Freezing:
            if (0 < this.Figures?.Count)
            {
              measured = new System.Collections.Generic.List<double>();
              foreach (var data in this.Figures)
              {
                measured.Add(data.Value.Measured.Converted);
              } // foreach
            } // if
            break;
          default:
            throw new System.ArgumentOutOfRangeException();
        } // switch
        return measured;
      } // public System.Collections.Generic.List<double> Values()
    } // public class DetailsMeasuredType

    /// <summary>
    /// Mirror of DetailsMeasuredType that reads ValueType.Calculated instead of the converted
    /// measured value.
    /// </summary>
    public class DetailsCalculatedType
    {
      protected System.Collections.Generic.SortedDictionary<double, (ValueType, ValueType)> Tuples;
      protected System.Collections.Generic.SortedDictionary<double, ValueType> Figures;
      protected DataDetailsType.EnumSelection Selection;

      public DetailsCalculatedType(System.Collections.Generic.SortedDictionary<double, (ValueType, ValueType)> tuples, DataDetailsType.EnumSelection selection)
      {
        this.Tuples = tuples;
        this.Selection = selection;
      } // public DetailsCalculatedType(...)

      public DetailsCalculatedType(System.Collections.Generic.SortedDictionary<double, ValueType> figures, DataDetailsType.EnumSelection selection)
      {
        this.Figures = figures;
        this.Selection = selection;
      } // public DetailsCalculatedType(...)

      public System.Collections.Generic.List<(double, double)> Points()
      {
        System.Collections.Generic.List<(double, double)> measured = null;
        switch (this.Selection)
        {
          case DataDetailsType.EnumSelection.Density:
            if (0 < this.Tuples?.Count)
            {
              measured = new System.Collections.Generic.List<(double, double)>();
              foreach (var data in this.Tuples)
              {
                measured.Add((data.Key, data.Value.Item1.Calculated));
              }
            } // if
            break;
          case DataDetailsType.EnumSelection.HeatCapacity:
            if (0 < this.Tuples?.Count)
            {
              measured = new System.Collections.Generic.List<(double, double)>();
              foreach (var data in this.Tuples)
              {
                measured.Add((data.Key, data.Value.Item2.Calculated));
              }
            } // if
            break;
          case DataDetailsType.EnumSelection.Freezing:
            if (0 < this.Figures?.Count)
            {
              measured = new System.Collections.Generic.List<(double, double)>();
              foreach (var data in this.Figures)
              {
                measured.Add((data.Key, data.Value.Calculated));
              } // foreach
            } // if
            break;
          default:
            throw new System.ArgumentOutOfRangeException();
        } // switch
        return measured;
      } // public System.Collections.Generic.List<(double,double)> Points()

      public System.Collections.Generic.List<double> Values()
      {
        System.Collections.Generic.List<double> measured = null;
        switch (this.Selection)
        {
          case DataDetailsType.EnumSelection.Density:
            if (0 < this.Tuples?.Count)
            {
              measured = new System.Collections.Generic.List<double>();
              foreach (var data in this.Tuples)
              {
                measured.Add(data.Value.Item1.Calculated);
              }
            } // if
            break;
          case DataDetailsType.EnumSelection.HeatCapacity:
            if (0 < this.Tuples?.Count)
            {
              measured = new System.Collections.Generic.List<double>();
              foreach (var data in this.Tuples)
              {
                measured.Add(data.Value.Item2.Calculated);
              }
            } // if
            break;
          case DataDetailsType.EnumSelection.Freezing:
            if (0 < this.Figures?.Count)
            {
              measured = new System.Collections.Generic.List<double>();
              foreach (var data in this.Figures)
              {
                measured.Add(data.Value.Calculated);
              } // foreach
            } // if
            break;
          default:
            throw new System.ArgumentOutOfRangeException();
        } // switch
        return measured;
      } // public System.Collections.Generic.List<double> Values()
    } // public class DetailsCalculatedType

    /// <summary>
    /// Pairs a measured and a calculated view over the same dictionary; both hold references, so
    /// values set later by SetPolynomialValue show up through Calculated without rebuilding.
    /// </summary>
    public class DataDetailsType
    {
      public enum EnumSelection
      {
        Density,
        HeatCapacity,
        Freezing
      }
      public DetailsMeasuredType Measured     { get; protected set; }
      public DetailsCalculatedType Calculated { get; protected set; }

      public DataDetailsType(System.Collections.Generic.SortedDictionary<double, (ValueType, ValueType)> tuples, EnumSelection selection)
      {
        this.Measured   = new DetailsMeasuredType(tuples, selection);
        this.Calculated = new DetailsCalculatedType(tuples, selection);
      } // public DataDetailsType(...)

      public DataDetailsType(System.Collections.Generic.SortedDictionary<double, ValueType> figures, EnumSelection selection)
      {
        this.Measured   = new DetailsMeasuredType(figures, selection);
        this.Calculated = new DetailsCalculatedType(figures, selection);
      }
    } // public class DataDetailsType

    /// <summary>
    /// Item1 of each tuple is density and Item2 heat capacity; both views share the same
    /// dictionary.
    /// </summary>
    public class MeasuredDataType
    {
      public DataDetailsType Density;
      public DataDetailsType HeatCapacity;

      public MeasuredDataType(System.Collections.Generic.SortedDictionary<double, (ValueType,ValueType)> data)
      {
        this.Density      = new DataDetailsType(data, DataDetailsType.EnumSelection.Density);
        this.HeatCapacity = new DataDetailsType(data, DataDetailsType.EnumSelection.HeatCapacity);
      } // public MeasuredData
    } // public class MeasuredDataType

    /// <summary>
    /// All measurements for one concentration, keyed by temperature, together with the temperature
    /// range seen so far.
    /// </summary>
    public class ConcentrationData
    {
      // public properties
      public double                              Concentration   { get; protected set; }
      public ExtremaType<double>                 Temperature     { get; protected set; }
      public System.Collections.Generic.SortedDictionary<double, (ValueType,ValueType)> SortedData      { get; protected set; }
      public MeasuredDataType                    Details         { get; protected set; }
      // calculated from internal data
      public System.Collections.Generic.List<(double c, double t)> VariablesCT
      {
        get
        {
          // One (concentration, temperature) pair per entry in ascending temperature; null if the
          // dictionary is empty.
          System.Collections.Generic.List<(double c, double t)> Result = null;
          if(0 < this.SortedData?.Count)
          {
            Result = new System.Collections.Generic.List<(double c, double t)>();
            foreach(var temperature in this.SortedData.Keys)
            {
              Result.Add((this.Concentration, temperature));
            }
          }
          return Result;
        } // get
      } // public System.Collections.Generic.List<(double c,double t)> VariablesCT
        // **** CONSTRUCTOR ****************************
      public ConcentrationData(double concentration, double temperature, MeasuredValueType density, MeasuredValueType heatCapacity)
      {
        this.Concentration  = concentration;
        this.Temperature    = new ExtremaType<double>()
        {
          Minimum = temperature,
          Maximum = temperature
        };
        // Details is built over the dictionary before the first Add; it keeps the reference, so it
        // sees this and all later inserts.
        this.SortedData = new System.Collections.Generic.SortedDictionary<double, (ValueType, ValueType)>();
        this.Details    = new MeasuredDataType(SortedData);
        (ValueType, ValueType) data = (
          new ValueType(density.Input, density.Converted),
          new ValueType(heatCapacity.Input, heatCapacity.Converted)
        );
        // The first point fixes both ends of the temperature range.
        SortedData.Add(temperature, data);
      } // public ConcentrationData(...)

      public void Insert(double temperature, MeasuredValueType density, MeasuredValueType heatCapacity)
      {
        // Widens the range, e.g. range [0, 20] and a new point at -10 gives [-10, 20].
        if (temperature < Temperature.Minimum) Temperature.Minimum = temperature;
        if (Temperature.Maximum < temperature) Temperature.Maximum = temperature;
        (ValueType, ValueType) data = (
          new ValueType(density.Input, density.Converted),
          new ValueType(heatCapacity.Input, heatCapacity.Converted)
        );
        // SortedDictionary.Add throws ArgumentException when this concentration already has a
        // point at the same temperature, and that exception propagates out of the DataType
        // constructor.
        SortedData.Add(temperature, data);
      } // public void
    } // public class ConcentrationData

    public class InputDataType
    {}

    /// <summary>
    /// Measured data set built once by SetMeasuredValues: points grouped by concentration, freezing
    /// points derived from them, unit settings, overall ranges, and deviation extrema written by
    /// CalculatePolynomialValues.
    /// </summary>
    public class DataType
    {
      public System.Collections.Generic.SortedDictionary<double, ConcentrationData> Concentrations      { get; protected set; }
      /// <summary>
      /// Freezing point per concentration, taken as that concentration's lowest measured
      /// temperature; with a single concentration the one entry is stored under key 1.0.
      /// </summary>
      public System.Collections.Generic.SortedDictionary<double, ValueType>FreezingTemperature{ get; protected set; }
      public DataDetailsType FreezingPoints { get; protected set; }
      public FlatData                    Data            { get; protected set; }

      public EnumUnitDensity OriginalUnitDensity       { get; protected set; }
      public EnumUnitHeatCapacity OriginalUnitHeatCapacity  { get; protected set; }
      public EnumUnitDensity InputUnitDensity          { get; protected set; }
      public EnumUnitHeatCapacity InputUnitHeatCapacity     { get; protected set; }
      public EnumUnitDensity InternalUnitDensity       { get; protected set; }
      public EnumUnitHeatCapacity InternalUnitHeatCapacity  { get; protected set; }
      public ExtremaType<double> Concentration     { get; protected set; }
      public ExtremaType<double> Temperature       { get; protected set; }

      /// <summary>
      /// Extremes of the percentage deviations; CalculatePolynomialValues resets and fills them on
      /// each run.
      /// </summary>
      public double MinDeviationDensity         { get; internal set; }
      public double MaxDeviationDensity         { get; internal set; }
      public double MinDeviationHeatCapacity    { get; internal set; }
      public double MaxDeviationHeatCapacity    { get; internal set; }
      public double MinDeviationFreezingPoint   { get; internal set; }
      public double MaxDeviationFreezingPoint   { get; internal set; }

      /// <summary>
      /// Concatenates each concentration's pairs in ascending concentration, then temperature; this
      /// ordering is the row order of the design matrices and the index space of the out parameters
      /// of CalculatePolynomialValues.
      /// </summary>
      public System.Collections.Generic.List<(double c, double t)> VariablesCT
      {
        get
        {
          System.Collections.Generic.List<(double c, double t)> Result = null;
          if(0 < this.Concentrations?.Count)
          {
            Result = new System.Collections.Generic.List<(double c, double t)>();
            foreach(var data in this.Concentrations)
            {
              Result.AddRange(data.Value.VariablesCT);
            }
          }
          return Result;
        } // get
      } // public System.Collections.Generic.List<(double c,double t)> VariablesCT

      public DataType(System.Collections.Generic.List<InputValueType> input, EnumUnitDensity originalUnitDensity, EnumUnitHeatCapacity originalUnitHeatCapacity, EnumUnitDensity inputUnitDensity, EnumUnitHeatCapacity inputUnitHeatCapacity, EnumUnitDensity internalUnitDensity, EnumUnitHeatCapacity internalUnitHeatCapacity)
      {
        // The views are created over the still-empty dictionaries; they keep the references and so
        // reflect the data added below.
        this.Concentrations          = new System.Collections.Generic.SortedDictionary<double, ConcentrationData>();
        this.FreezingTemperature     = new System.Collections.Generic.SortedDictionary<double, ValueType>();
        this.FreezingPoints          = new DataDetailsType(this.FreezingTemperature, DataDetailsType.EnumSelection.Freezing);
        this.Data                    = new FlatData(this.Concentrations);

        this.OriginalUnitDensity       = originalUnitDensity;
        this.OriginalUnitHeatCapacity  = originalUnitHeatCapacity;

        this.InputUnitDensity          = inputUnitDensity;
        this.InputUnitHeatCapacity     = inputUnitHeatCapacity;

        this.InternalUnitDensity       = internalUnitDensity;
        this.InternalUnitHeatCapacity  = internalUnitHeatCapacity;
        
        // With null or empty input no extrema are set, so Concentration and Temperature stay null
        // and no freezing points are created.
        if(0 < input?.Count)
        {
          // An unknown input unit makes ConversionFactorVelnefen throw here, which aborts
          // construction before any point is stored.
          double sourceTofinalUnitDensity       = GlycolPolynomial.ConversionFactorVelnefen(inputUnitDensity     , EnumUnitDensity.kg_pro_dm3);
          double sourceTofinalUnitHeatCapacity  = GlycolPolynomial.ConversionFactorVelnefen(inputUnitHeatCapacity, EnumUnitHeatCapacity.Wh_pro_kg_K);
          foreach(var i in input)
          {
            MeasuredValueType density      = new MeasuredValueType(i.Density.Input    , i.Density.Converted);
            MeasuredValueType heatCapacity = new MeasuredValueType(i.HeatCapacity.Input    , i.HeatCapacity.Converted);
            // dictionary( temperature, tuple(density, heatcapacity) ) per concentration
            if(this.Concentrations.ContainsKey(i.Concentration))
            {
              // Concentration keys match by exact double equality, so 0.3 and 0.30000000001 form
              // two separate groups.
              this.Concentrations[i.Concentration].Insert(i.Temperature, density, heatCapacity);
            }
            else
            {
              this.Concentrations.Add(i.Concentration, new ConcentrationData(i.Concentration, i.Temperature, density, heatCapacity));
            }
          } // foreach loop
          // SortedDictionary keys are ascending, so First and Last are the smallest and largest
          // concentration.
          this.Concentration = new ExtremaType<double>()
          {
            Minimum = this.Concentrations.Keys.First(),
            Maximum = this.Concentrations.Keys.Last()
          };
          // Minimum is the lowest temperature of any concentration, Maximum the lowest of the
          // per-concentration maxima, e.g. ranges [-10, 40] and [-20, 30] give [-20, 30].
          this.Temperature          = new ExtremaType<double>();
          this.Temperature.Minimum  = Concentrations.Min(a => a.Value.Temperature.Minimum);
          this.Temperature.Maximum  = Concentrations.Min(a => a.Value.Temperature.Maximum);
        } // if 0 < input?.Count

        // The single freezing point is stored under key 1.0 rather than under its concentration;
        // the freezing-point evaluation relies on that by using the only key whenever the
        // dictionary holds one entry.
        if (1 == this.Concentrations.Count)
        {
          // freezing point = min(T)
          this.FreezingTemperature.Add(1.0, new ValueType(this.Temperature.Minimum));
        }
        else if(1 < this.Concentrations.Count)
        {
          // Each concentration contributes its lowest measured temperature, e.g. points from -15
          // to 40 give a freezing point of -15.
          foreach (var g in this.Concentrations)
          {
            if (this.FreezingTemperature.ContainsKey(g.Key))
            {
              // Keys come from another dictionary and so are distinct; this branch is only a
              // guard.
              throw new System.Exception("This must never happen, because Concentrations.Key is used as FreezingPoints.Key and is therefore inherently distinct!");
            }
            this.FreezingTemperature.Add(g.Key, new ValueType(g.Value.Temperature.Minimum));
            // Minimum already holds the overall minimum and Maximum the lowest maximum from above,
            // so these comparisons leave both unchanged.
            if (g.Value.Temperature.Minimum < this.Temperature.Minimum)
            {
              this.Temperature.Minimum = g.Value.Temperature.Minimum;
            } // if
            if (g.Value.Temperature.Maximum < this.Temperature.Maximum)
            {
              this.Temperature.Maximum = g.Value.Temperature.Maximum;
            } // if
          } // foreach
        }
      } // public DataType(...)

      /// <summary>
      /// Sets every density and heat-capacity Calculated value to 0 with an Invalid basis, so
      /// deviations read NaN until the next evaluation; freezing points are not touched.
      /// </summary>
      public void ClearCalculated()
      {
        foreach(var c in this.Concentrations)
        {
          foreach(var t in c.Value.SortedData.Values)
          {
            t.Item1.SetPolynomialValue(0.0, DeviationInfo.To.Invalid);
            t.Item2.SetPolynomialValue(0.0, DeviationInfo.To.Invalid);
          }
        }
      } // public void ClearCalculated()
    } // public class DataType

    // **** BEGIN PROPERTIES ********************
    public string LastErrorMessage      { get; protected set;} = "";
    /// <summary>
    /// LastErrorMessage reports validation failures and LastException the last exception caught by
    /// the calculation methods; both are cleared at the start of each calculation run.
    /// </summary>
    public System.Exception LastException            { get; protected set;} = null;
    public PolynomialSpecification Specification    { get; protected set; }

    /// <summary>
    /// Null until SetMeasuredValues is called.
    /// </summary>
    public DataType Values                 { get; protected set;}
    /// <summary>
    /// Replaced by a new instance in the constructor, so its vectors start out null.
    /// </summary>
    public PolynomialCoefficients Coefficients { get; protected set;} = null;
    // **** END PROPERTIES **********************

    public GlycolPolynomial(
      PolynomialDegree degreeDensity,
      PolynomialDegree degreeCapacity,
      byte degreeFreezing,
      EnumUnitDensity densityUnit,
      EnumUnitHeatCapacity heatCapacityUnit
    )
    {
      // Values stays null here, so CalculateCoefficients reports missing data until
      // SetMeasuredValues has run.
      this.Specification = new PolynomialSpecification(degreeDensity, degreeCapacity, degreeFreezing);
      this.Coefficients  = new PolynomialCoefficients();
    } // public GlycolPolynomial(...)

    // **** BEGIN STATIC FUNCTIONS ********************
    public static double ConversionFactorVelnefen(EnumUnitDensity source, EnumUnitDensity target)
    {
      // Multiplier taking a value from the source to the target unit, e.g. 1030 kg/m³ * 0.001 =
      // 1.03 kg/dm³; kg/l, g/cm³ and kg/dm³ convert among each other by 1.
      double result = 1.0;
      switch(source)
      {
        case EnumUnitDensity.kg_pro_m3:
          switch (target)
          {
            case EnumUnitDensity.kg_pro_m3:
              result =    1.0;
              break;
            case EnumUnitDensity.kg_pro_dm3:
            case EnumUnitDensity.kg_pro_l:
            case EnumUnitDensity.g_pro_cm3:
              result = 0.001;
              break;
            case EnumUnitDensity.unknown:
              // An unknown unit throws NotImplementedException, an undefined enum value
              // ArgumentOutOfRangeException.
              throw new System.NotImplementedException(
                $"{typeof(GlycolPolynomial).GetType().FullName}" +
                $".{System.Reflection.MethodBase.GetCurrentMethod().Name}" +
                $": {nameof(target)} = {target}"
              );
            default:
              throw new System.ArgumentOutOfRangeException("target", target, null);
          }
          break;
        case EnumUnitDensity.kg_pro_dm3:
        case EnumUnitDensity.kg_pro_l:
        case EnumUnitDensity.g_pro_cm3:
          switch (target)
          {
            case EnumUnitDensity.kg_pro_m3:
              result = 1000.0;
              break;
            case EnumUnitDensity.kg_pro_dm3:
            case EnumUnitDensity.kg_pro_l:
            case EnumUnitDensity.g_pro_cm3:
              result =    1.0;
              break;
            case EnumUnitDensity.unknown:
              throw new System.NotImplementedException(
                $"{typeof(GlycolPolynomial).GetType().FullName}" +
                $".{System.Reflection.MethodBase.GetCurrentMethod().Name}" +
                $": {nameof(target)} = {target}"
              );
            default:
              throw new System.ArgumentOutOfRangeException("target", target, null);
          }
          break;
        case EnumUnitDensity.unknown:
          throw new System.NotImplementedException(
            $"{typeof(GlycolPolynomial).GetType().FullName}" +
            $".{System.Reflection.MethodBase.GetCurrentMethod().Name}" +
            $": {nameof(source)} = {source}"
          );
        default:
          throw new System.ArgumentOutOfRangeException("target", target, null);
      } // switch
      return result;
    }

    public static double ConversionFactorVelnefen(EnumUnitHeatCapacity source, EnumUnitHeatCapacity target)
    {
      // Same convention as the density overload, value in target = value in source * factor, e.g.
      // 3.6 kJ/(kg K) * 0.277777777778 ≈ 1 Wh/(kg K).
      double result = 1.0;
      switch(source)
      {
        case EnumUnitHeatCapacity.kWh_pro_kg_K:
          switch (target)
          {
            case EnumUnitHeatCapacity.kWh_pro_kg_K:
              result =              1.0;
              break;
            case EnumUnitHeatCapacity.kJ_pro_kg_K:
              result =           3600.0;
              break;
            case EnumUnitHeatCapacity.kcal_pro_kg_K:
              result = 859.8452278589850; // 1 kcal = 4.1868 kJ
              break;
            case EnumUnitHeatCapacity.Wh_pro_kg_K:
              result =           1000.0;
              break;
            case EnumUnitHeatCapacity.unknown:
              throw new System.NotImplementedException(
                $"{typeof(GlycolPolynomial).GetType().FullName}" +
                $".{System.Reflection.MethodBase.GetCurrentMethod().Name}" +
                $": {nameof(target)} = {target}"
              );
            default:
              throw new System.ArgumentOutOfRangeException("target", target, null);
          }
          break;
        case EnumUnitHeatCapacity.kJ_pro_kg_K:
          switch (target)
          {
            case EnumUnitHeatCapacity.kWh_pro_kg_K:
              result =          0.000277777778;
              break;
            case EnumUnitHeatCapacity.kJ_pro_kg_K:
              result =                    1.0;
              break;
            case EnumUnitHeatCapacity.kcal_pro_kg_K:
              // 1 / 4.1868 ≈ 0.2388459, the inverse of the kcal-to-kJ factor.
              result = 0.238845896627000;
              break;
            case EnumUnitHeatCapacity.Wh_pro_kg_K:
              result =          0.277777777778;
              break;
            case EnumUnitHeatCapacity.unknown:
              throw new System.NotImplementedException(
                $"{typeof(GlycolPolynomial).GetType().FullName}" +
                $".{System.Reflection.MethodBase.GetCurrentMethod().Name}" +
                $": {nameof(target)} = {target}"
              );
            default:
              throw new System.ArgumentOutOfRangeException("target", target, null);
          }
          break;
        case EnumUnitHeatCapacity.kcal_pro_kg_K:
          switch (target)
          {
            case EnumUnitHeatCapacity.kWh_pro_kg_K:
              // 4.1868 kJ / 3600 = 0.001163 kWh per kcal, and 4.1868 / 3.6 = 1.163 Wh below.
              result =              0.001163;
              break;
            case EnumUnitHeatCapacity.kJ_pro_kg_K:
              result =                    4.1868;
              break;
            case EnumUnitHeatCapacity.kcal_pro_kg_K:
              result =                   1.0000;
              break;
            case EnumUnitHeatCapacity.Wh_pro_kg_K:
              result =                    1.1630;
              break;
            case EnumUnitHeatCapacity.unknown:
              throw new System.NotImplementedException(
                $"{typeof(GlycolPolynomial).GetType().FullName}" +
                $".{System.Reflection.MethodBase.GetCurrentMethod().Name}" +
                $": {nameof(target)} = {target}"
              );
            default:
              throw new System.ArgumentOutOfRangeException("target", target, null);
          }
          break;
        case EnumUnitHeatCapacity.Wh_pro_kg_K:
          switch (target)
          {
            case EnumUnitHeatCapacity.kWh_pro_kg_K:
              result =           0.001;
              break;
            case EnumUnitHeatCapacity.kJ_pro_kg_K:
              result =           3.6;
              break;
            case EnumUnitHeatCapacity.kcal_pro_kg_K:
              // 3.6 / 4.1868 ≈ 0.8598452, i.e. kJ per Wh divided by kJ per kcal.
              result = 0.859845227859000;
              break;
            case EnumUnitHeatCapacity.Wh_pro_kg_K:
              result =           1.0;
              break;
            case EnumUnitHeatCapacity.unknown:
              throw new System.NotImplementedException(
                $"{typeof(GlycolPolynomial).GetType().FullName}" +
                $".{System.Reflection.MethodBase.GetCurrentMethod().Name}" +
                $": {nameof(target)} = {target}"
              );
            default:
              throw new System.ArgumentOutOfRangeException("target", target, null);
          }
          break;
        case EnumUnitHeatCapacity.unknown:
          throw new System.NotImplementedException(
            $"{typeof(GlycolPolynomial).GetType().FullName}" +
            $".{System.Reflection.MethodBase.GetCurrentMethod().Name}" +
            $": {nameof(source)} = {source}"
          );
        default:
          throw new System.ArgumentOutOfRangeException("source", source, null);
      } // switch
      return result;
    } // public static double ConversionFactorVelnefen()
    
    /// <summary>
    /// Rounds to the nearest multiple of ten with halves away from zero, relying on integer
    /// division truncating toward zero: 14 -&gt; 10, 15 -&gt; 20, -15 -&gt; -20, -14 -&gt; -10.
    /// </summary>
    public static int RoundCommercially(int n)
    {
      int AddOn = n < 0 ? -5 : 5;
      return ((n + AddOn) / 10) * 10;
    }

    /// <summary>
    /// Rounds away from zero to the next multiple of ten: 11 -&gt; 20, 10 -&gt; 10, -11 -&gt; -20.
    /// </summary>
    public static int RoundAbsolute(int n)
    {
      int AddOn = n < 0 ? -9 : 9;
      return ((n + AddOn) / 10) * 10;
    }

    /// <summary>
    /// Rounds up toward positive infinity to a multiple of ten; for negatives the C# % keeps the
    /// dividend's sign, so -17 - (-7) = -10, while 11 -&gt; 20 and 10 -&gt; 10.
    /// </summary>
    public static int RoundPositive(int n)
    {
      return (0 <= n) ? ((n + 9) / 10) * 10 : n - (n % 10);
    }

    /// <summary>
    /// Rounds down toward negative infinity to a multiple of ten: 17 -&gt; 10, -11 -&gt; -20 - 0 =
    /// -20, -10 -&gt; -19 - (-9) = -10.
    /// </summary>
    public static int RoundNegative(int n)
    {
      return (0 <= n) ? n - (n % 10) : n - 9 - ((n - 9) % 10);
    }
    
    public static EnumUnitDensity ToEnumUnitDensity(string unit)
    {
      EnumUnitDensity result = EnumUnitDensity.unknown;
      System.Array values =  System.Enum.GetValues(typeof(EnumUnitDensity));
      // Linear search comparing the display text by ordinal, case-sensitive String.Equals and
      // stopping at the first match; unknown is skipped because ToString throws for it, and no
      // match or null input returns unknown. "kg/m³" yields kg_pro_m3.
      for(int i = 0; i < values.Length && result == EnumUnitDensity.unknown; ++i)
      {
        EnumUnitDensity now = (EnumUnitDensity)values.GetValue(i);
        if( now != EnumUnitDensity.unknown && ToString(now).Equals(unit))
        {
          result = now;
        }
      }
      return result;
    }

    public static EnumUnitHeatCapacity ToEnumUnitHeatCapacity(string unit)
    {
       EnumUnitHeatCapacity result = EnumUnitHeatCapacity.unknown;
       System.Array values =  System.Enum.GetValues(typeof(EnumUnitHeatCapacity));
       // Same search over the heat-capacity units, e.g. "kJ/(kg K)" yields kJ_pro_kg_K; unmatched
       // text gives unknown.
       for(int i = 0; i < values.Length && result == EnumUnitHeatCapacity.unknown; ++i)
       {
         EnumUnitHeatCapacity now = (EnumUnitHeatCapacity)values.GetValue(i);
         if( now != EnumUnitHeatCapacity.unknown && ToString(now).Equals(unit))
         {
           result = now;
         }
       }
       return result;
    }

    public static string ToString(EnumUnitDensity unit)
    {
      string result;
      // These strings are what ToEnumUnitDensity matches against, so changing one changes what
      // parsing accepts; unknown has no text and throws.
      switch (unit)
      {
            case EnumUnitDensity.kg_pro_m3:
              result = "kg/m³";
              break;
            case EnumUnitDensity.kg_pro_l:
              result = "kg/l";
              break;
            case EnumUnitDensity.g_pro_cm3:
              result = "g/cm³";
              break;
            case EnumUnitDensity.kg_pro_dm3:
              result = "kg/dm³";
              break;
            default:
              throw new System.ArgumentOutOfRangeException("unit", unit, null);
        } // switch
        return result;
    }

    public static string ToString(EnumUnitHeatCapacity unit)
    {
        string result;
        // Also the parsing table of ToEnumUnitHeatCapacity; unknown throws
        // ArgumentOutOfRangeException.
        switch (unit)
        {
          case EnumUnitHeatCapacity.kWh_pro_kg_K:
              result = "kWh/(kg K)";
              break;
          case EnumUnitHeatCapacity.kJ_pro_kg_K:
              result = "kJ/(kg K)";
              break;
          case EnumUnitHeatCapacity.kcal_pro_kg_K:
              result = "kcal/(kg K)";
              break;
          case EnumUnitHeatCapacity.Wh_pro_kg_K:
              result = "Wh/(kg K)";
              break;
          default:
              throw new System.ArgumentOutOfRangeException("unit", unit, null);
        } // switch
        return result;
    }
    // **** END STATIC FUNCTIONS **********************

    public class DensityUnitInfo
    {
      /// <summary>
      /// Input starts as unknown, for which ToString throws, so reading Clear before Input is set
      /// raises ArgumentOutOfRangeException.
      /// </summary>
      public EnumUnitDensity Input { get; set; }
      /// <summary>
      /// Fixed at kg/dm³, the same target unit the DataType constructor converts density to.
      /// </summary>
      public EnumUnitDensity Velnefen { get; protected set; }
      public string Clear
      {
        get {
          return $"Input = '{GlycolPolynomial.ToString(Input)}', Velnefen = '{GlycolPolynomial.ToString(Velnefen)}'";
        }
        // Writes are ignored; the text is derived from the two units on every read.
        set {}
      }
      public DensityUnitInfo()
      {
        this.Input = EnumUnitDensity.unknown;
        this.Velnefen = EnumUnitDensity.kg_pro_dm3;
      }
    } // DensityInfo

    public class EnergyUnitInfo
    {
      public EnumUnitHeatCapacity Input { get; set; }
      /// <summary>
      /// Fixed at Wh/(kg K), the target heat-capacity unit of the DataType constructor.
      /// </summary>
      public EnumUnitHeatCapacity Velnefen { get; protected set; }
      public string Clear
      {
        get {
          return $"Input = '{GlycolPolynomial.ToString(Input)}', Velnefen = '{GlycolPolynomial.ToString(Velnefen)}'";
        }
        set {}
      }
      public EnergyUnitInfo()
      {
        this.Input = EnumUnitHeatCapacity.unknown;
        this.Velnefen = EnumUnitHeatCapacity.Wh_pro_kg_K;
      }
    } // public class EnergyUnitInfo

    public class DataUnit
    {
      /// <summary>
      /// Both unit infos exist from construction on, with their Input units still unknown until
      /// set.
      /// </summary>
      public DensityUnitInfo Density = new DensityUnitInfo();
      public EnergyUnitInfo  HeatCapacity = new EnergyUnitInfo();
      public DataUnit()
      {}
    } // public class DataUnit

    public void SetMeasuredValues(
      System.Collections.Generic.List<InputValueType> input,
      EnumUnitDensity originalUnitDensity,      EnumUnitHeatCapacity originalUnitHeatCapacity,
      EnumUnitDensity inputUnitDensity,         EnumUnitHeatCapacity inputUnitHeatCapacity,
      EnumUnitDensity internalUnitDensity,      EnumUnitHeatCapacity internalUnitHeatCapacity
    )
    {
      // The new data set is built completely before it replaces Values, so an exception from it (a
      // duplicate point or an unknown input unit) propagates to the caller and leaves the old
      // Values in place; Coefficients are not touched.
      this.Values = new DataType(input,
        originalUnitDensity,  originalUnitHeatCapacity,
        inputUnitDensity,     inputUnitHeatCapacity,
        internalUnitDensity,  internalUnitHeatCapacity
      );
    } // SetMeasuredValues()

    public bool CalculateCoefficients(EnumMatrixDecompositions method)
    {
      // result becomes true only if density, heat-capacity, enthalpy and freezing-point
      // coefficients all exist; step carries success from one stage to the next.
      bool result = false;
      bool step   = true;
      try
      {
        this.LastException    = null;
        this.LastErrorMessage = "";
        // Zeroes old coefficients and invalidates earlier evaluations before anything new is
        // computed.
        this.Coefficients?.Reset();
        this.Values?.ClearCalculated();
        // A null Values compares as false, so a missing data set takes the else branch.
        if(0 < this.Values?.Concentrations.Count)
        {
          MathNet.Numerics.LinearAlgebra.Matrix<double> matrix;

          // Rows follow VariablesCT and columns the (nC + 1) * (nT + 1) monomials; the default 5/4
          // degrees give 30 columns, so at least 30 measured points are needed or CreateMatrix
          // returns null with an explanation.
          matrix = CreateMatrix(this.Specification.DegreeDensity.Concentration, this.Specification.DegreeDensity.Temperature, this.Values.VariablesCT, "Density Polynomial", "C", "T");
          step   = (null != matrix);
          if(step)
          {
            // The measured vector comes from FlatData in the same order as the matrix rows and
            // holds converted values.
            this.Coefficients.Density = CalculateCoefficients(matrix, this.Values.Data.DensityMeasured, method, "Density");
            step = step && (null != this.Coefficients.Density);
            // calculate array of coefficients for heat capacity
            if (step && this.Specification.DegreesDiffer)
            {
              // A separate matrix is built only when the heat-capacity degrees differ; otherwise
              // matrix still holds the density design matrix, whose columns match because the
              // degrees are the same.
              matrix  = CreateMatrix(this.Specification.DegreeHeatCapacity.Concentration, this.Specification.DegreeHeatCapacity.Temperature, this.Values.VariablesCT, "Heat Capacity Polynomial", "C", "T");
              step = step && (null != matrix);
            }
          } // if
          if (step)
          {
            var heatcapacity = this.Values.Data.HeatCapacityMeasured as MathNet.Numerics.LinearAlgebra.Vector<double>;
            // Fitted against whichever matrix the previous steps left in matrix, with the
            // converted heat-capacity values in VariablesCT order.
            this.Coefficients.HeatCapacity = CalculateCoefficients(matrix, heatcapacity, method, "Heat Capacity");
            step = step && (null != this.Coefficients.HeatCapacity);
          } // if
          MathNet.Numerics.LinearAlgebra.Vector<double> HeatCapacityExtended = null;
          if(step)
          {
            Display("\nDon't modify Heat Capacity parameters - we have already converted values.");
            HeatCapacityExtended = this.Coefficients.HeatCapacity;
            Display(HeatCapacityExtended, "Specific Heat Capacity [Wh/(kg K)] - Polynomial Parameters", true);
          } // if
          if(null != HeatCapacityExtended)
          { // extend Heat Capacity by Temperature (the Enthalpy)
            // Integrates heat capacity over temperature term by term: a_ij C^i T^j becomes a_ij
            // C^i T^(j+1) / (j+1), with an integration constant of zero. E.g. nC = 1, nT = 1 with
            // [a00, a10, a01, a11] gives [0, 0, a00, a10, a01/2, a11/2].
            int Col = 0;
            // One extra temperature block: (nC + 1) + (nC + 1)(nT + 1) = (nC + 1)(nT + 2) entries,
            // e.g. 6 + 24 = 30 with defaults.
            MathNet.Numerics.LinearAlgebra.Vector<double> enthalpy = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(
              this.Specification.DegreeHeatCapacity.Concentration + 1 + HeatCapacityExtended.Count
            );
            // coefficients of temperature power zero are zero
            for(Col = 0; !(Col > this.Specification.DegreeHeatCapacity.Concentration); Col++)
            {
              enthalpy[Col] = 0.0;
            }
            // append vector HeatCapacityExtended
            for(int Row = 0; Row < HeatCapacityExtended.Count; Row++, Col++)
            {
              // Copying after the zero block shifts every coefficient up by one temperature block,
              // raising each power of T by one.
              enthalpy[Col] = HeatCapacityExtended[Row];
            }
            // divide each block of concentration coefficients by its new temperature power j
            Col = this.Specification.DegreeHeatCapacity.Concentration + 1;
            // j runs over the new powers 1 .. nT + 1, while Col advances across each block of nC +
            // 1 concentration coefficients.
            for(int j = 1; j < this.Specification.DegreeHeatCapacity.Temperature + 2; j++)
            {
              for(int i = 0; i <= this.Specification.DegreeHeatCapacity.Concentration; i++, Col++)
              {
                enthalpy[Col] = enthalpy[Col] / j;
              }
            }
            this.Coefficients.Enthalpy = enthalpy;
            Display(this.Coefficients.Enthalpy, "Enthalpy - Polynomial Parameters", true);
            step = step && (null != this.Coefficients.Enthalpy);
          } // if

          // Measured freezing points in ascending concentration; a single concentration leaves one
          // entry, used directly as a constant polynomial.
          var data = this.Values.FreezingPoints.Measured.Values();
          if(1 == data.Count)
          {
            this.Coefficients.FreezingPoint = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(1);
            this.Coefficients.FreezingPoint[0] = data[0];
          }
          else if(1 < data?.Count)
          {
            // (concentration, freezing point) pairs; the polynomial uses only concentration powers
            // [1, C, .., C^nF], so nF + 1 concentrations are needed, 8 with the default degree 7.
            var measuredPoints = this.Values.FreezingPoints.Measured.Points();
            Display(measuredPoints, "Freezing Points", true);
            matrix = CreateMatrix(this.Specification.DegreeFreezingPoint, measuredPoints, "Freezing Point Polynomial", "C", "B");
            if(null != matrix)
            {
              Display(matrix, "Original (Freezing Points)");
              MathNet.Numerics.LinearAlgebra.Vector<double> freezingPoints = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.DenseOfArray(data.ToArray());
              // A failed solve returns null here, which makes the overall result false.
              this.Coefficients.FreezingPoint = CalculateCoefficients(matrix, freezingPoints, method, "Freezing Points");
            }
          }
          // Freezing points do not feed step, so a failure there shows only through this final
          // check.
          result = step && (null != this.Coefficients.FreezingPoint);
        }
        else
        {
          // Reached when Values is null or holds no concentration; the message is also sent to
          // Display.
          this.LastErrorMessage = "Can not calculate coefficients, because measured data missing.";
          Display(this.LastErrorMessage);
        } // if ... else
      }
      catch (System.Exception ex)
      {
        // An exception ends the run with result false; coefficients assigned before the failure
        // stay in Coefficients.
        System.Diagnostics.Debug.WriteLine(ex.Message);
        this.LastException = ex;
        Display($"{ex.ToString()}\n");
      } // try .. catch
      return result;
    } // public void CalculateCoefficients()

    public bool CalculatePolynomialValues(
      bool absoluteExtrema,     
      DeviationInfo.To basedOn,
      out int minDeviationDensityIndex,  out int maxDeviationDensityIndex,
      out int minDeviationHeatCapacityIndex, out int maxDeviationHeatCapacityIndex
    )
    {
      // The out indices default to 0 and are positions in Values.VariablesCT, the same order as
      // the FlatData vectors.
      bool result = false;
      minDeviationDensityIndex = 0;
      maxDeviationDensityIndex = 0;
      minDeviationHeatCapacityIndex = 0;
      maxDeviationHeatCapacityIndex = 0;
      try
      {
        this.LastException    = null;
        this.LastErrorMessage = "";
        // With Values null this call throws NullReferenceException, which the catch turns into a
        // false result with LastException set.
        this.Values.ClearCalculated();
        // Start values: any real deviation lies below 10000, and a maximum starting at 0 is
        // replaced by the first positive deviation, or in absolute mode by the first non-zero one.
        this.Values.MinDeviationDensity         =  10000.0;
        this.Values.MaxDeviationDensity         =  0.0;
        this.Values.MinDeviationHeatCapacity    =  10000.0;
        this.Values.MaxDeviationHeatCapacity    =  0.0;
        if (this.Values?.Concentrations.Count <= 0)
        {
          this.LastErrorMessage = "No measured values available.";
        } // if
        else if ((this.Coefficients.Density?.Count ?? 0) < 1)
        {
          this.LastErrorMessage = "Density coefficients need to be calculated first.";
        } // if
        else if ((this.Coefficients.HeatCapacity?.Count ?? 0) < 1)
        {
          this.LastErrorMessage = "Heat Capacity parameters need to be calculated first.";
        } // if
        else // apply Velnefen algorithm ...
        { // create variable vectors say C [i], T [i]
          int index = 0;
          // Walks the measured points in the same order as during fitting, so index matches
          // positions in VariablesCT.
          foreach((double c, double t) in this.Values.VariablesCT)
          {
            // the matrix of variables Density x Heat Capacity has same size => check polynomial degree first
            MathNet.Numerics.LinearAlgebra.Vector<double> variables = null;
            double     density    = 0.0;
            double     heatcapacity = 0.0;
            double     value; 
            // calculate Density polynome ...
            variables    = CalculateVariableVector(c, t, this.Specification.DegreeDensity.Concentration, this.Specification.DegreeDensity.Temperature);
            // MathNet's vector * vector is the dot product, i.e. the sum of each coefficient times
            // its monomial.
            density      = variables * this.Coefficients.Density;
            // calculate Heat Capacity polynome
            if (this.Specification.DegreesDiffer)
            {
              // When the degrees match, the density variable vector is reused for heat capacity.
              variables = CalculateVariableVector(c, t, this.Specification.DegreeHeatCapacity.Concentration, this.Specification.DegreeHeatCapacity.Temperature);
            }
            heatcapacity = variables * this.Coefficients.HeatCapacity;
            // update data
            this.Values.Concentrations[c].SortedData[t].Item1.SetPolynomialValue(density     , basedOn);
            // c and t come from the dictionaries' own keys, so these lookups find their entries.
            this.Values.Concentrations[c].SortedData[t].Item2.SetPolynomialValue(heatcapacity, basedOn);
            // update extrema
            value = this.Values.Concentrations[c].SortedData[t].Item1.Deviation.Percent;
            // The percentage uses the basis chosen by basedOn; with Invalid every value is NaN,
            // all comparisons fail, and the extrema and indices keep their start values.
            if (absoluteExtrema)
            {
              // Absolute mode compares magnitudes but stores the signed value: deviations -0.3,
              // 0.1, 0.2 give Min 0.1 and Max -0.3, while the signed branch below gives Min -0.3
              // and Max 0.2.
              if (System.Math.Abs(value) < System.Math.Abs(this.Values.MinDeviationDensity)) { this.Values.MinDeviationDensity = value; minDeviationDensityIndex = index; }
              if (System.Math.Abs(this.Values.MaxDeviationDensity) < System.Math.Abs(value)) { this.Values.MaxDeviationDensity = value; maxDeviationDensityIndex = index; }
            }
            else
            {
              if (value < this.Values.MinDeviationDensity) { this.Values.MinDeviationDensity = value; minDeviationDensityIndex = index; }
              if (this.Values.MaxDeviationDensity < value) { this.Values.MaxDeviationDensity = value; maxDeviationDensityIndex = index; }
            }

            value = this.Values.Concentrations[c].SortedData[t].Item2.Deviation.Percent;
            if (absoluteExtrema)
            {
              if (System.Math.Abs(value) < System.Math.Abs(this.Values.MinDeviationHeatCapacity)) { this.Values.MinDeviationHeatCapacity = value; minDeviationHeatCapacityIndex = index; }
              if (System.Math.Abs(this.Values.MaxDeviationHeatCapacity) < System.Math.Abs(value)) { this.Values.MaxDeviationHeatCapacity = value; maxDeviationHeatCapacityIndex = index; }
            }
            else
            {
              if (value < this.Values.MinDeviationHeatCapacity) { this.Values.MinDeviationHeatCapacity = value; minDeviationHeatCapacityIndex = index; }
              if (this.Values.MaxDeviationHeatCapacity < value) { this.Values.MaxDeviationHeatCapacity = value; maxDeviationHeatCapacityIndex = index; }
            }
            index++;
          } // foreach
          // The debug output maps each extremum index back to its (C, T) pair through VariablesCT.
          System.Diagnostics.Debug.Write($"MinDeviationDensity      = {this.Values.MinDeviationDensity:F8} %");
          System.Diagnostics.Debug.Write($", Index = {minDeviationDensityIndex}");
          System.Diagnostics.Debug.Write($" (C = {this.Values.VariablesCT.ToArray()[minDeviationDensityIndex].c} %, ");
          System.Diagnostics.Debug.WriteLine($"T = {this.Values.VariablesCT.ToArray()[minDeviationDensityIndex].t} °C)");
          System.Diagnostics.Debug.Write($"MaxDeviationDensity      = {this.Values.MaxDeviationDensity:F8} %");
          System.Diagnostics.Debug.Write($", Index = {maxDeviationDensityIndex}");
          System.Diagnostics.Debug.Write($" (C = {this.Values.VariablesCT.ToArray()[maxDeviationDensityIndex].c} %, ");
          System.Diagnostics.Debug.WriteLine($"T = {this.Values.VariablesCT.ToArray()[maxDeviationDensityIndex].t} °C)");
          System.Diagnostics.Debug.Write($"MinDeviationHeatCapacity = {this.Values.MinDeviationHeatCapacity:F8} %");
          System.Diagnostics.Debug.Write($", Index = {minDeviationHeatCapacityIndex}");
          System.Diagnostics.Debug.Write($" (C = {this.Values.VariablesCT.ToArray()[minDeviationHeatCapacityIndex].c} %, ");
          System.Diagnostics.Debug.WriteLine($"T = {this.Values.VariablesCT.ToArray()[minDeviationHeatCapacityIndex].t} °C)");
          System.Diagnostics.Debug.Write($"MaxDeviationHeatCapacity = {this.Values.MaxDeviationHeatCapacity:F8} %");
          System.Diagnostics.Debug.Write($", Index = {maxDeviationHeatCapacityIndex}");
          System.Diagnostics.Debug.Write($" (C = {this.Values.VariablesCT.ToArray()[maxDeviationHeatCapacityIndex].c} %, ");
          System.Diagnostics.Debug.WriteLine($"T = {this.Values.VariablesCT.ToArray()[maxDeviationHeatCapacityIndex].t} °C)");
          result = true;
        } // else
      }
      catch (System.Exception ex)
      {
        System.Diagnostics.Debug.WriteLine(ex.Message);
        this.LastException = ex;
        Display($"{ex.ToString()}\n");
      } // try .. catch
      return result;
    } // public bool CalculatePolynomialValues(...)

    public bool CalculatePolynomialValues(
      bool absoluteExtrema,    
      out int minDeviationFreezingIndex, out int maxDeviationFreezingIndex
    )
    {
      bool result = false;
      minDeviationFreezingIndex = 0;
      maxDeviationFreezingIndex = 0;
      try
      {
        this.LastException    = null;
        this.LastErrorMessage = "";

        // Same start values as the density overload; unlike that overload, freezing-point
        // Calculated values are not cleared first.
        this.Values.MinDeviationFreezingPoint   =  10000.0;
        this.Values.MaxDeviationFreezingPoint   =  0.0;
        if (this.Values?.Concentrations.Keys?.Count <= 0)
        {
          this.LastErrorMessage = "No measured values available.";
        } // if
        else if ((this.Coefficients.FreezingPoint?.Count ?? 0) < 1)
        {
          this.LastErrorMessage = "Freezing point coefficients need to be calculated first.";
        } // if
        else // apply Velnefen algorithm ...
        {
          // With one concentration, the measured freezing point is stored under key 1.0 and is
          // compared against the single stored coefficient.
          if(1 == this.Values.Concentrations.Keys.Count)
          {
            var kv = this.Values.FreezingTemperature.First();
            kv.Value.SetPolynomialValue(this.Coefficients.FreezingPoint[0], DeviationInfo.To.Input);
          }
          // create variable vectors say C [i], T [i]
          int index = 0; // Freezing Point index
          // index counts concentrations in ascending key order, the positions reported through the
          // out parameters and resolved by the debug lines below.
          foreach(var c in this.Values.Concentrations.Keys)
          {
              MathNet.Numerics.LinearAlgebra.Vector<double> variables = null;
              double freezingPoint    = 0.0;
              double value; 
              // calculate polynome ...
              variables      = CalculateVariableVector(c, 0, this.Specification.DegreeFreezingPoint, 0);
              // The variable vector is [1, C, .., C^nF]; a single coefficient is used as a
              // constant instead, which also covers the one-concentration case.
              freezingPoint  = (1 == this.Coefficients.FreezingPoint.Count) ? this.Coefficients.FreezingPoint[0] : variables * this.Coefficients.FreezingPoint;
              // With one freezing entry its key (1.0 for a single concentration) is used instead
              // of c, which would not be found in the dictionary.
              double key     = (1 == this.Values.FreezingTemperature.Count) ? this.Values.FreezingTemperature.Keys.First() : c;
              // update data
              this.Values.FreezingTemperature[key].SetPolynomialValue(freezingPoint, DeviationInfo.To.Input);
              var i = this.Values.FreezingTemperature[key];
              // Fixed-width debug line of measured value, calculated value, absolute and percent
              // deviation.
              string M = $"{i.Measured.Input:F4}".PadLeft(10);
              string C = $"{i.Calculated:F4}".PadLeft(10);
              string A = $"{i.Deviation.Absolute:F8}".PadLeft(12);
              string P = $"{i.Deviation.Percent:F8}".PadLeft(12);
              System.Diagnostics.Debug.WriteLine($"Freezing Point({c}%): measured={M}, calculated={C} => Deviation: {A} (absolute), {P} % (relative)");
              value = this.Values.FreezingTemperature[key].Deviation.Percent;
              if (absoluteExtrema)
              {
                if (System.Math.Abs(value) < System.Math.Abs(this.Values.MinDeviationFreezingPoint)) { this.Values.MinDeviationFreezingPoint = value; minDeviationFreezingIndex = index; }
                if (System.Math.Abs(this.Values.MaxDeviationFreezingPoint) < System.Math.Abs(value)) { this.Values.MaxDeviationFreezingPoint = value; maxDeviationFreezingIndex = index; }
              }
              else
              {
                if (value < this.Values.MinDeviationFreezingPoint) { this.Values.MinDeviationFreezingPoint = value; minDeviationFreezingIndex = index; }
                if (this.Values.MaxDeviationFreezingPoint < value) { this.Values.MaxDeviationFreezingPoint = value; maxDeviationFreezingIndex = index; }
              }
              index++;
            } // foreach
          System.Diagnostics.Debug.Write($"MinDeviationFreezingPoint = {this.Values.MinDeviationFreezingPoint:F8} %");
          System.Diagnostics.Debug.Write($", Index = {minDeviationFreezingIndex}");
          System.Diagnostics.Debug.WriteLine($" (C = {this.Values.Concentrations.Keys.ToArray()[minDeviationFreezingIndex]} %)");
          System.Diagnostics.Debug.Write($"MaxDeviationFreezingPoint = {this.Values.MaxDeviationFreezingPoint:F8} %");
          System.Diagnostics.Debug.Write($", Index = {maxDeviationFreezingIndex}");
          System.Diagnostics.Debug.WriteLine($" (C = {this.Values.Concentrations.Keys.ToArray()[maxDeviationFreezingIndex]} %)");
          result = true;
        } // else
      }
      catch (System.Exception ex)
      {
        System.Diagnostics.Debug.WriteLine(ex.Message);
        this.LastException = ex;
        Display($"{ex.ToString()}\n");
      } // try .. catch
      return result;
    } // public bool CalculatePolynomialValues(...)

    public System.Collections.Generic.List<(double temperature, double density)> CalculateDensityValues(double concentration, double tMin, double tMax, double deltaT, out double minValue, out double maxValue)
    {
      // Samples the density fit at a fixed concentration from tMin to tMax; returns null when the
      // density coefficients are missing or their count does not match the configured degrees.
      return CalculatePolynomialValues(concentration, tMin, tMax, deltaT, this.Specification.DegreeDensity.Concentration, this.Specification.DegreeDensity.Temperature, this.Coefficients.Density, out minValue, out maxValue);
    } // public List<(double temperature, double density)> CalculateDensityData()

    public System.Collections.Generic.List<(double temperature, double heatcapacity)> CalculateHeatCapacityValues(double concentration, double tMin, double tMax, double deltaT, out double minValue, out double maxValue)
    {
      // Same sampling with the heat-capacity degrees and coefficients.
      return CalculatePolynomialValues(concentration, tMin, tMax, deltaT, this.Specification.DegreeHeatCapacity.Concentration, this.Specification.DegreeHeatCapacity.Temperature, this.Coefficients.HeatCapacity, out minValue, out maxValue);
    }

    public System.Collections.Generic.List<(double concentration, double temperature)> CalculateFreezingPointValues(double cMin, double cMax, double deltaC, out double minValue, out double maxValue)
    {
      // Samples the freezing-point fit across concentration; a one-element coefficient vector
      // matches only when the freezing degree is 0, otherwise null is returned.
      return CalculatePolynomialValues(cMin, cMax, deltaC, this.Specification.DegreeFreezingPoint, this.Coefficients.FreezingPoint, out minValue, out maxValue);
    } // public List<(double concentration, double temperature)> CalculateFreezingPointData()

    protected MathNet.Numerics.LinearAlgebra.Vector<double> CalculateCoefficients(MathNet.Numerics.LinearAlgebra.Matrix<double> matrix, MathNet.Numerics.LinearAlgebra.Vector<double> measuredValues, EnumMatrixDecompositions method, string physicalDimension = "Unknown Dimension")
    {
      // Returns null when matrix is null or any step throws; the exception is kept in
      // LastException.
      MathNet.Numerics.LinearAlgebra.Vector<double> result = null;
      try
      {
        if(null != matrix)
        {
          switch(method)
          {
            case EnumMatrixDecompositions.StepByStep:
              // coefficients = (A^T * A)^-1 * A^T * measuredValues
              MathNet.Numerics.LinearAlgebra.Matrix<double> mtx_AT     = matrix.Transpose();
              MathNet.Numerics.LinearAlgebra.Matrix<double> mtx_TProduct;
              // AᵀA is square with one row and column per monomial, e.g. 30 x 30 for the default
              // density degrees.
              mtx_TProduct = mtx_AT.Multiply(matrix);
              this.Display(mtx_TProduct, "Product A");
              MathNet.Numerics.LinearAlgebra.Matrix<double> mtx_Inverse   = mtx_TProduct.Inverse();
              this.Display(mtx_Inverse, "Inverse");
              // Product of AᵀA and its inverse, displayed as a check only; it does not feed into
              // the result.
              MathNet.Numerics.LinearAlgebra.Matrix<double> mtx_Identity  = mtx_TProduct * mtx_Inverse;
              this.Display(mtx_Identity, "Identity");
              MathNet.Numerics.LinearAlgebra.Matrix<double> mtx_Calculate = mtx_Inverse.Multiply(mtx_AT);
              // (AᵀA)⁻¹Aᵀy, the least-squares coefficients in the monomial order of the matrix
              // columns.
              result = mtx_Calculate.Multiply(measuredValues);
              this.Display(result, $"{physicalDimension} - Polynomial Parameters (Harlow)", true);
              break;
            case EnumMatrixDecompositions.Cholesky:
              // solve ( matrix^T * matrix ) * x = matrix^T * measuredValues
              result = matrix.TransposeThisAndMultiply(matrix).Cholesky().Solve(matrix.TransposeThisAndMultiply(measuredValues));
              // Cholesky needs AᵀA symmetric positive definite, which holds when the columns of A
              // are independent; MathNet throws otherwise and the catch returns null.
              this.Display(result, $"{physicalDimension} - Polynomial Parameters (Cholesky)", true);
              break;
            // https://en.wikipedia.org/wiki/LU_decomposition
            case EnumMatrixDecompositions.LU:
              // LU factorises the same AᵀA without needing positive definiteness.
              result = matrix.TransposeThisAndMultiply(matrix).LU().Solve(matrix.TransposeThisAndMultiply(measuredValues));
              this.Display(result, $"{physicalDimension} - Polynomial Parameters (LU)", true);
              break;
            default:
              // An undefined method value is caught below and also yields null.
              throw new System.ArgumentOutOfRangeException(nameof(method), method, null);
          } // switch
        } // if
      }
      catch (System.Exception ex)
      {
        result = null;
        System.Diagnostics.Debug.WriteLine(ex.Message);
        this.LastException = ex;
        Display($"{ex.ToString()}\n");
      } // try .. catch
      return result;
    } // protected Vector<double> CalculateCoefficients()

    protected System.Collections.Generic.List<(double temperature, double physical)> CalculatePolynomialValues(double concentration, double tMin, double tMax, double deltaT
        , byte polynomialDegreeA, byte polynomialDegreeB, MathNet.Numerics.LinearAlgebra.Vector<double> coefficients, out double minValue, out double maxValue)
    {
      System.Collections.Generic.List<(double temperature, double physical)> result = null;
      // Expected coefficient count, e.g. (5 + 1) * (4 + 1) = 30 for the default density degrees.
      int size = (polynomialDegreeA + 1) * (polynomialDegreeB + 1);
      minValue = 0.0;
      maxValue = 0.0;
      if((null != coefficients) && (coefficients.Count == size))
      {
        // Concentration powers are computed once per curve; each temperature only multiplies in
        // its powers of T.
        MathNet.Numerics.LinearAlgebra.Vector<double> prepared = PrepareVariableVector(concentration, polynomialDegreeA, polynomialDegreeB);
        double temperature = tMin;
        // larger allows one final step that lands exactly on tMax.
        bool   larger   = true;
        result = new System.Collections.Generic.List<(double temperature, double physical)>();
        while(true)
        {
          MathNet.Numerics.LinearAlgebra.Vector<double> variables;
          variables = FinishVariableVector(prepared, temperature, polynomialDegreeA, polynomialDegreeB);
          double physical = coefficients * variables;

          if(null != variables)
          {
            physical = coefficients * variables;
          }
          else
          {
            result = null;
            break;
          }
          // ********************************
          result.Add((temperature, physical));
          // ********************************
          if(physical < minValue) { minValue = physical; } else if(maxValue < physical) {maxValue = physical;}
          // calculate new temperature
          if(temperature == tMin)
          {
            // After tMin the next sample is the next multiple of ten at or above (int)tMin, capped
            // at (int)tMax, so later samples fall on that grid: tMin -17.5, tMax 40, deltaT 5
            // gives -17.5, -10, -5, .., 35, 40; a tMin of -20 already lies on the grid and
            // continues with -15.
            temperature = System.Math.Min((int)tMax, RoundPositive((int)tMin));
            if(temperature == tMin)
            { // append deltaT
              temperature += deltaT;
            } // if
            // min and max start at 0 and are reset to the first sample here, so the earlier
            // comparison against 0 does not count.
            minValue = physical;
            maxValue = physical;
          } // if
          else if (temperature + deltaT < tMax)
          { // append deltaT
            temperature += deltaT;
          }
          else
          {
            if(larger)
            { // last append of deltaT that does not trip over limit
              // Last sample exactly at tMax; the next pass finds larger false and stops.
              temperature = tMax;
              larger = false;
            }
            else
            { // calculation done!
              break;
            }
          } // if ... else
        } // while
      } // if
      return result;
    } // protected System.Collections.Generic.List<(double temperature, double physical)> CalculatePolynomialValues()

    protected System.Collections.Generic.List<(double concentration, double temperature)> CalculatePolynomialValues(double cMin, double cMax, double deltaC
        , byte polynomialDegree, MathNet.Numerics.LinearAlgebra.Vector<double> coefficients, out double minValue, out double maxValue)
    {
      System.Collections.Generic.List<(double concentration, double temperature)> result = null;
      // size = polynomial degree concentration + 1
      int size = polynomialDegree + 1;
      minValue = 0.0;
      maxValue = 0.0;
      if((null != coefficients) && (coefficients.Count == size))
      {
        // With degree 0 for the second variable PrepareVariableVector fills nF + 1 ones,
        // independent of the 1.0 passed.
        MathNet.Numerics.LinearAlgebra.Vector<double> prepared = PrepareVariableVector(1.0, polynomialDegree, 0);
        double concentration = cMin;
        bool   larger        = true;
        result = new System.Collections.Generic.List<(double concentration, double temperature)>();
        Display($"Freezing Point : [{cMin}% .. {cMax}%], ΔC = {deltaC}%");
        Display(this.Coefficients.FreezingPoint, "Coefficients.FreezingPoint"  , false);
        Display(prepared,                        "prepared"                    , false);
        while(true)
        {
          // Concentration is passed as the second variable with degree 0 for the first, so
          // FinishVariableVector turns the ones into [1, C, .., C^nF]; e.g. nF 2 and C 0.3 give
          // [1, 0.3, 0.09].
          MathNet.Numerics.LinearAlgebra.Vector<double> variables = FinishVariableVector(prepared, concentration, 0, polynomialDegree);
          double physical = coefficients * variables;
          Display(variables,                             "variables"                 , false);
          Display($"Freezing Point: f({concentration * 100}%) = {physical:G5}");
          // ********************************
          result.Add((concentration, physical));
          // ********************************
          if(physical < minValue) { minValue = physical; } else if(maxValue < physical) {maxValue = physical;}
          // calculate new concentration
          if(concentration == cMin)
          {
            // The concentration steps start at cMin + deltaC, without the rounding to a grid that
            // the temperature sampling applies.
            concentration = cMin + deltaC;
            minValue = physical;
            maxValue = physical;
          } // if
          else if (concentration + deltaC < cMax)
          { // append deltaC
            concentration += deltaC;
          }
          else
          {
            if(larger)
            { // last append of deltaC that does not trip over limit
              // Final sample exactly at cMax; the following pass stops.
              concentration = cMax;
              larger = false;
            }
            else
            { // calculation done!
              break;
            }
          } // if ... else
        } // while
      } // if
      return result;
    } // protected System.Collections.Generic.List<(double concentration, double temperature)> CalculatePolynomialValues()

    /// <summary>
    /// Single-variable form: each point's first value a is raised to powers 0..degree, and the
    /// second value drops out through its degree of 0.
    /// </summary>
    protected MathNet.Numerics.LinearAlgebra.Matrix<double> CreateMatrix(byte polynomialDegree, System.Collections.Generic.List<(double a, double b)> variables, string context, string A = "A", string B = "B")
    {
      // Remember old message
      string message = this.LastErrorMessage;
      // Create a matrix, but do not touch error message - it could still be inside
      MathNet.Numerics.LinearAlgebra.Matrix<double> matrix = CreateMatrix(polynomialDegree, 0, variables, context, A, B);
      // If error occurs, error message might be generated within CreateMatrix(...) - append old one, in case it hasn't
      if ((null == matrix) && (!string.IsNullOrEmpty(message)) && (!string.IsNullOrEmpty(this.LastErrorMessage))) {this.LastErrorMessage = $"{message}\n{this.LastErrorMessage}";}
      // Return result
      return matrix;
    } // protected Matrix<double> CreateMatrix()

    /// <summary>
    /// Builds the least-squares design matrix: one row per (a, b) point, one column per monomial
    /// a^i b^j. The column count assumes the points form a grid, and the matrix needs at least as
    /// many points as columns.
    /// </summary>
    protected MathNet.Numerics.LinearAlgebra.Matrix<double> CreateMatrix(byte polynomialDegreeA, byte polynomialDegreeB, System.Collections.Generic.List<(double a, double b)> variables, string context, string A = "A", string B = "B")
    { 
        MathNet.Numerics.LinearAlgebra.Matrix<double> result = null;
        // number of independent data variables a = {a1, a2, ...} and b = {b1, b2, ...}
        int pointsCount = variables?.Count ?? 0;
        // number of columns to be built out of a and b
        // this calculation only applies, when a and b form a grid !!
        int monomialCount = (polynomialDegreeA + 1) * (polynomialDegreeB + 1);
        BaseLibrary.Const<int> PointsCount = new BaseLibrary.Const<int>(pointsCount);
        // Too few points: e.g. 5 concentrations against freezing degree 7 give 8 columns, and the
        // message asks to reduce the degree by 3 or add 3 points.
        if((int)PointsCount < monomialCount)
        {
          this.LastErrorMessage  = string.IsNullOrEmpty(context) ? "" : context + $" :\n\n";
          this.LastErrorMessage += $"Provided data ({PointsCount.Value} points) is insufficient to build a\n";
          if(0 < polynomialDegreeB)
          {
            this.LastErrorMessage += $"[({A}^0 {B}^0 .. {A}^{polynomialDegreeA} {B}^0) ";
            this.LastErrorMessage += $".. ({A}^0 {B}^{polynomialDegreeB} .. {A}^{polynomialDegreeA} {B}^{polynomialDegreeB})";
          }
          else
          {
            this.LastErrorMessage += $"[({A}^0 .. {A}^{polynomialDegreeA}) ";
          }
          this.LastErrorMessage += $"]\nvariable matrix consisting of at least {polynomialDegreeA + 1} vector(s)";
          this.LastErrorMessage += $", each containing {polynomialDegreeA + 1} element(s).\n\n";
          this.LastErrorMessage += $"Please check setting(s) for polynomial degree(s).";
          if(0 == polynomialDegreeB)
          {
            this.LastErrorMessage += $"\n\nYou need to reduce polynomial degree by {monomialCount - (int)PointsCount}\n";
            this.LastErrorMessage += $"or add {monomialCount - (int)PointsCount} data point(s).";
          }
        }
        else
        {
          if((0 < pointsCount) && (0 < monomialCount))
          {
            MathNet.Numerics.LinearAlgebra.Matrix<double> Matrix = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(pointsCount, monomialCount);
            for (int row = 0; row < (int)PointsCount; row++)
            {
              // A failed row stops the loop and prefixes its row number to any earlier message.
              MathNet.Numerics.LinearAlgebra.Vector<double> vector = CalculateVariableVector(variables[row].a, variables[row].b, polynomialDegreeA, polynomialDegreeB);
              if(null != vector) { Matrix.SetRow(row, vector); } else {
                string message = $"Failed to calculate variable vector for line {row}";
                if (string.IsNullOrEmpty(this.LastErrorMessage)) { 
                  message += "; no details available."; 
                } else {
                  message += $":\n{this.LastErrorMessage}";
                }
                this.LastErrorMessage = message;
                break;
              }
            } // for
            // A matrix is returned only while LastErrorMessage is empty, so a message left by an
            // earlier step also yields null; CalculateCoefficients clears it at the start of a
            // run.
            if (string.IsNullOrEmpty(this.LastErrorMessage)) { result = Matrix; }
          } // if
        } // if..else
        return result;
    } // protected MathNet.Numerics.LinearAlgebra.Matrix<double> CreateMatrix()

    protected MathNet.Numerics.LinearAlgebra.Vector<double> CalculateVariableVector(double variableA, double variableB, byte polynomialDegreeA, byte polynomialDegreeB)
    {
      MathNet.Numerics.LinearAlgebra.Vector<double> vector = null;
      // Row layout: index j * (A + 1) + i holds a^i b^j, with concentration powers inner; A 2, B
      // 1, a 0.3, b 20 gives [1, 0.3, 0.09, 20, 6, 1.8].
      if (0 < polynomialDegreeA)
      {
      double powB0 = 1.0;
      // size = (polynomial degree concentration + 1) x (polynomial degree temperature + 1)
      int    size  = (polynomialDegreeA + 1) * (polynomialDegreeB + 1);
      vector = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(size);
      for(int powB = 0, col = 0; powB <= polynomialDegreeB; powB++)
      {
        double powA = 1.0;
        for(int powA_max = 0; powA_max <= polynomialDegreeA; powA = powA * variableA, powA_max++)
        {
          double value = powA*powB0;
          vector[col] = value;
          col++;
        }
        powB0 = powB0 * variableB;
      }
    }
      else
      {
        double powB = 1.0;
        // size = (polynomial degree concentration + 1) x (polynomial degree temperature + 1)
        int    size  = (polynomialDegreeA + 1) * (polynomialDegreeB + 1);
        vector = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(size);
        // With A = 0 the vector holds only powers of b, [1, b, .., b^B], length B + 1; A = 0 and B
        // = 0 give [1], a constant.
        for(int powB_max = 0, col = 0; powB_max <= polynomialDegreeB; powB_max++)
        {
          vector[col] = powB;
          col++;
          powB = powB * variableB;
        }
      }
      return vector;
    }

    protected MathNet.Numerics.LinearAlgebra.Vector<double> PrepareVariableVector(double concentration, byte polynomialDegreeA, byte polynomialDegreeB)
    {
      MathNet.Numerics.LinearAlgebra.Vector<double> vector = null;
      if(0 <= polynomialDegreeA && 0 <= polynomialDegreeB)
      {
        // size = (polynomial degree concentration + 1) x (polynomial degree temperature + 1)
        int    size  = (polynomialDegreeA + 1) * (polynomialDegreeB + 1);
        vector = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(size);
        double powA = 1.0;
        int Col = 0;
        // Writes C^i at positions i, i + (A + 1), i + 2(A + 1), .. for every temperature block,
        // leaving the T powers to FinishVariableVector: C 0.5, A 1, B 2 gives [1, 0.5, 1, 0.5, 1,
        // 0.5].
        for(int i = 0; i <= polynomialDegreeA; i++)
        {
          if(0 < polynomialDegreeB)
          {
            for (int j = 0; j <= polynomialDegreeB; j++, Col += polynomialDegreeA + 1)
            {
            vector[Col] = powA;
          } // FOR
            powA = powA * concentration;
            // Col restarts at the next concentration power in block 0.
            Col  = i + 1;
          } // if
          else
          { // else no temperature polynomial => fill row once
            // With B = 0 the entries are 1.0 rather than powers of the concentration; the
            // freezing-point sampling relies on this by applying its powers as the second
            // variable.
            vector[Col++] = 1.0;
          } // if ... else
        } // for
      }
      else
      {
        this.LastErrorMessage = $"Can not build {polynomialDegreeB+1} instances of variable vector [C^0 .. C^{polynomialDegreeA}] - check polynomial degrees.";
      }
      return vector;
    } // protected MathNet.Numerics.LinearAlgebra.Vector<double> PrepareVariableVector()

    /// <summary>
    /// prepare the variables vector for application in CalculatePolynomialValues
    /// </summary>
    /// <remarks>
    /// <p>
    /// use a prepared vector and temperature and finish it
    /// </p>
    /// <p>
    /// this way it is ready to be multiplied with polynom coefficients
    /// </p>
    /// </remarks>
    /// <param name="prepared">prepared vector of variable coefficients</param>
    /// <param name="temperature">temperature value to be multiplied with Vector</param>
    /// <param name="polynomialDegreeA">polynomial degree of first variable</param>
    /// <param name="polynomialDegreeB">polynomial degree of second variable</param>
    protected MathNet.Numerics.LinearAlgebra.Vector<double> FinishVariableVector(MathNet.Numerics.LinearAlgebra.Vector<double> prepared, double temperature, byte polynomialDegreeA, byte polynomialDegreeB)
    {
      MathNet.Numerics.LinearAlgebra.Vector<double> vector = null;
      // size = (polynomial degree concentration + 1) x (polynomial degree temperature + 1)
      int    size  = (polynomialDegreeA + 1) * (polynomialDegreeB + 1);
      if((null != prepared) && (prepared.Count == size))
      {
        double powT = temperature;

        // Works on a clone, so one prepared vector can be reused for every sample of a curve.
        vector = prepared.Clone();

        // Block 0 keeps the prepared values and block j is multiplied by T^j: prepared [1, 0.5, 1,
        // 0.5, 1, 0.5] with T 10 gives [1, 0.5, 10, 5, 100, 50].
        for(int powB = 1, col = polynomialDegreeA + 1; powB <= polynomialDegreeB; powB++)
        {
          for(int powA = 0; powA <= polynomialDegreeA; powA++, col++)
          {
            vector[col] = prepared[col] * powT;
          } // for
          powT *= temperature;
        }
      }
      else
      {
        // A missing or wrongly sized prepared vector returns null and leaves this message.
        this.LastErrorMessage = $"You didn\'t provide the \'prepared\' vector.";
      }
      return vector;
    } // protected MathNet.Numerics.LinearAlgebra.Vector<double> FinishVariableVector()
  
    protected void Display(string text)
    {
      System.Diagnostics.Debug.WriteLine(text);
      // Each Display overload writes to the debug output and also to DebugText when it is set.
      this.DebugText?.Invoke(text + "\n");
    }

    protected void Display(MathNet.Numerics.LinearAlgebra.Matrix<double> matrix, string name)
    {
        string                  text;
        text = $"\nMatrix '{name}' => [{matrix.RowCount} x {matrix.ColumnCount}]\n";

      for(int row = 0; row < matrix.RowCount; row++)
      {
        text += $" Row[{row:D3}] (";
        for(int col = 0; col < matrix.ColumnCount; col++)
        {
          string   Entry;
          // G7 keeps seven significant digits, and padding to 16 characters aligns the columns.
          Entry = $"{matrix[row,col]:G7}".PadLeft(16);
          text += " " + Entry;
        }
        text += " )\n";
      }
      System.Diagnostics.Debug.WriteLine(text);
      this.DebugText?.Invoke(text);
    } // protected void Display(Matrix<double> matrix)

    protected void Display(MathNet.Numerics.LinearAlgebra.Vector<double> vector, string name, bool vertical = false)
    {
        string                  CR;
        string                  text;
        CR = vertical ? "\n" : "";
        text = $"\nVector '{name}' => [{vector.Count}]";

        int[]   Where   = new int[vector.Count];
        string[]Number  = new string[vector.Count];
        int     Longest = 0;
        // The separator comes from the current culture, the same culture the default formatting
        // below uses, so IndexOf finds it in non-integral numbers.
        string  S       = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        text += vertical ? " (" + CR : "\n( ";
        for (int i = 0; i < vector.Count; i++)
        {
          Number[i] = $"{vector[i]}";
          Where [i] = Number[i].IndexOf(S);
          if (Longest < Where[i])
          {
            Longest = Where[i];
          }
        } // for
        Longest++;
        for (int i = 0; i < vector.Count; i++)
        {
          // Padding by Longest - Where lines up the decimal separators, e.g. "12.5" and "3.25" get
          // one and two leading spaces.
          text += " " + new String(' ', Longest - Where[i]) + Number[i] + CR;
        } // for
        text += vertical ? ")" + CR : " )";
        System.Diagnostics.Debug.WriteLine(text);
        this.DebugText?.Invoke(text);
    }

    protected void Display(System.Collections.Generic.List<(double,double)> points, string name, bool vertical = true)
    {
      string                  CR;
      string                  text;
      CR   = vertical ? "\n" : "";
      text = $"\nList '{name}' => [{points.Count}]";
      text += vertical ? " (" + CR : "\n( ";
      foreach (var point in points)
      {
        // Two decimals per coordinate, one point per line when vertical.
        text += $" {point.Item1:F2}  {point.Item2:F2}{CR}";
      }
      text += vertical ? ")" + CR : " )";
      System.Diagnostics.Debug.WriteLine(text);
      this.DebugText?.Invoke(text);
    }
  } // public class GlycolPolynomial
} // namespace VelnefenLibrary
