namespace Horizon.Application.DTOs.Planejamentos;

public class ResultadoDiarioEVM
    {
        public DateTime Data { get; set; }

        // Valores Diários
        public decimal PlanejadoDiario { get; set; }
        public decimal DespesaRealizadaDiaria { get; set; } // Gasto real (Document)
        public decimal ReceitaRealizadaDiaria { get; set; } // Recebido real (Document)

        // Valores Acumulados (The S-Curve Y-Axis)
        public decimal PlanejadoAcumulado { get; set; }
        public decimal DespesaRealizadaAcumulada { get; set; }
        public decimal ReceitaRealizadaAcumulada { get; set; }

        // Propriedades Calculadas (Saldo Diário)
        public decimal SaldoDiario => ReceitaRealizadaDiaria - DespesaRealizadaDiaria;
        /// <summary>
        /// Derived on each read from the cumulative fields and never stored; e.g. 1,000 received
        /// and 1,500 spent gives -500.
        /// </summary>
        public decimal SaldoAcumulado => ReceitaRealizadaAcumulada - DespesaRealizadaAcumulada;
    }
