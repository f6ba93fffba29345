namespace GestionCFE.GestionLib.Entities
{
    /// <summary>
    /// Classe que representa o totalizador de retenção/percepção.
    /// </summary>
    public class RetencionPercepcion
    {
        /// <summary>
        /// One total per code. Codigo starts null and Valor starts 0, and decimal keeps the sums
        /// exact in base ten.
        /// </summary>
        public RetencionPercepcion()
        {
        }
        /// <summary>
        /// Parâmetro que recebe o código da Retenção/Percepção.
        /// </summary>
        public string Codigo
        {
            get;
            set;
        }
        /// <summary>
        /// Parâmetro que recebe o valor total de Retenção/Percepção.
        /// </summary>
        public decimal Valor
        {
            get;
            set;
        }
    }
}
