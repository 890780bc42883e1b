/*
 * Records that carry the input for saving a project and its task lines; each line points to its
 * project through ProjetoId.
 */
using System;
using System.Collections.Generic;

namespace Horizon.Application.DTOs.Projetos;

public sealed record SalvarProjetoCommand(
    int Id,
    string Codigo,
    string Nome,
    DateTime? DataInicio,
    DateTime? DataTermino,
    decimal ValorEstimado,
    bool Ativo,
    List<SalvarTarefaProjetoCommand> Tarefas);

/// <summary>
/// ValorTotal is passed in as given, next to Quantidade and ValorUnitario; this record does not
/// work it out from them.
/// </summary>
public sealed record SalvarTarefaProjetoCommand(
    int Id,
    int ProjetoId,
    string Mascara,
    string Tipo,
    string Descricao,
    int UnidadeMedidaId,
    decimal Quantidade,
    decimal ValorUnitario,
    decimal ValorTotal);
