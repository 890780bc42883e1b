/*
 * Records that carry the input for saving a plan; each task row points to its plan through
 * PlanejamentoId and to a project task through TarefaProjetoId.
 */
using System;
using System.Collections.Generic;

namespace Horizon.Application.DTOs.Projetos;

/// <summary>
/// Record equality compares Tarefas by list reference, so two commands with equal but separate
/// lists are not equal.
/// </summary>
public sealed record SalvarPlanejamentoCommand(
    int Id,
    string Codigo,
    string Nome,
    int ProjetoId,
    DateTime? DataInicio,
    DateTime? DataTermino,
    List<SalvarTarefaPlanejamentoCommand> Tarefas);

public sealed record SalvarTarefaPlanejamentoCommand(
    int Id,
    int PlanejamentoId,
    int TarefaProjetoId,
    DateTime? DataInicio,
    DateTime? DataTermino,
    int DuracaoDias,
    decimal ValorDiarioPlanejado);
