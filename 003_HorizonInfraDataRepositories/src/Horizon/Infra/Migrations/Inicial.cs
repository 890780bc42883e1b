using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Horizon.Infra.Migrations
{
    /// <inheritdoc />
    public partial class Inicial : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverting this migration drops every table it created, and the rows in them are
            // lost. The order below is the reverse of the dependencies: a table is dropped only
            // after every table that references it is gone.
            migrationBuilder.DropTable(
                name: "AcrescimosDescontosParcelasPagar");

            migrationBuilder.DropTable(
                name: "AcrescimosDescontosParcelasReceber");

            migrationBuilder.DropTable(
                name: "AssociacoesTarefasPagar");

            migrationBuilder.DropTable(
                name: "AssociacoesTarefasReceber");

            migrationBuilder.DropTable(
                name: "BaixasTitulosPagar");

            migrationBuilder.DropTable(
                name: "BaixasTitulosReceber");

            migrationBuilder.DropTable(
                name: "ChavesPixClientes");

            migrationBuilder.DropTable(
                name: "ChavesPixCredores");

            migrationBuilder.DropTable(
                name: "ClientesAdiantados");

            migrationBuilder.DropTable(
                name: "CredoresAdiantados");

            migrationBuilder.DropTable(
                name: "FormasPagamentoParcelasPagar");

            migrationBuilder.DropTable(
                name: "FormasRecebimentoParcelasReceber");

            migrationBuilder.DropTable(
                name: "LancamentosCartaoCredito");

            migrationBuilder.DropTable(
                name: "LancamentosConciliados");

            migrationBuilder.DropTable(
                name: "RateiosCentrosCustoMovimentacao");

            migrationBuilder.DropTable(
                name: "RateiosCentrosCustoPagar");

            migrationBuilder.DropTable(
                name: "RateiosCentrosCustoReceber");

            migrationBuilder.DropTable(
                name: "RateiosPlanosMovimentacao");

            migrationBuilder.DropTable(
                name: "RateiosPlanosPagar");

            migrationBuilder.DropTable(
                name: "RateiosPlanosReceber");

            migrationBuilder.DropTable(
                name: "RetencoesTitulosPagar");

            migrationBuilder.DropTable(
                name: "RetencoesTitulosReceber");

            migrationBuilder.DropTable(
                name: "TarefasPlanejamento");

            migrationBuilder.DropTable(
                name: "TransferenciasContas");

            // From here on, each table is one that earlier-dropped tables pointed to. Moving any
            // of these drops above the tables that reference it can fail when SQLite enforces
            // foreign keys.
            migrationBuilder.DropTable(
                name: "ParcelasTitulosPagar");

            migrationBuilder.DropTable(
                name: "ParcelasTitulosReceber");

            migrationBuilder.DropTable(
                name: "CartoesCredito");

            migrationBuilder.DropTable(
                name: "MovimentacoesFinanceiras");

            migrationBuilder.DropTable(
                name: "Planejamentos");

            migrationBuilder.DropTable(
                name: "TarefasProjeto");

            migrationBuilder.DropTable(
                name: "CentroCustos");

            migrationBuilder.DropTable(
                name: "PlanosFinanceiros");

            migrationBuilder.DropTable(
                name: "TitulosPagar");

            migrationBuilder.DropTable(
                name: "TitulosReceber");

            migrationBuilder.DropTable(
                name: "ContasBanco");

            migrationBuilder.DropTable(
                name: "ContasCaixas");

            migrationBuilder.DropTable(
                name: "Projetos");

            migrationBuilder.DropTable(
                name: "UnidadesMedida");

            migrationBuilder.DropTable(
                name: "Credores");

            migrationBuilder.DropTable(
                name: "Clientes");

            migrationBuilder.DropTable(
                name: "Documentos");

            migrationBuilder.DropTable(
                name: "Bancos");

            // Titularidades is dropped last, after every table that could still reference it. A
            // new table added to the Up step must have its drop placed ahead of whatever it
            // references.
            migrationBuilder.DropTable(
                name: "Titularidades");
        }
    }
}
