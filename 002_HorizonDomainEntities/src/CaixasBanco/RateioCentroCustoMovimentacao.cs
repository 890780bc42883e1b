/*
 * One line of a movement's split by centro de custo, carrying a percentage and an amount. Validar
 * checks the parent link, the cost center and both values on their own.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Domain.Entities.CaixasBanco;

public class RateioCentroCustoMovimentacao
{
    public int Id { get; set; }

    [Required]
    public int MovimentacaoFinanceiraId { get; set; }
    public MovimentacaoFinanceira? MovimentacaoFinanceira { get; set; }

    [Required]
    public int CentroCustoId { get; set; }
    public Horizon.Domain.Entities.Essenciais.CentroCusto? CentroCusto { get; set; }

    [Required]
    public decimal Percentual { get; set; }

    [Required]
    public decimal Valor { get; set; }

    public void Validar()
    {
        // Accepts either the foreign key or the navigation object, so a line attached to a parent
        // whose Id is still 0 passes.
        if (MovimentacaoFinanceiraId <= 0 && MovimentacaoFinanceira == null) throw new ArgumentException("A Movimentação Financeira é obrigatória.");
        if (CentroCustoId <= 0) throw new ArgumentException("O Centro de Custo é obrigatório.");
        // Valid range is above 0 up to 100 inclusive: 100 passes, while 0 and 100.01 throw.
        if (Percentual <= 0 || Percentual > 100) throw new ArgumentException("O Percentual do rateio deve ser maior que zero e menor ou igual a 100.");
        if (Valor <= 0) throw new ArgumentException("O Valor do rateio deve ser maior que zero.");
    }
}
