/*
 * Reports an operation's outcome. The private constructor and setters leave Ok, with a null Erro,
 * and Falha, carrying a message, as the only ways to build one.
 */
namespace Horizon.Domain.Entities.Essenciais
{
    public class Resultado
    {
        public bool Sucesso { get; private set; }
        public string? Erro { get; private set; }

        private Resultado(bool sucesso, string? erro)
        {
            Sucesso = sucesso;
            Erro = erro;
        }

        public static Resultado Ok() => new Resultado(true, null);
        public static Resultado Falha(string erro) => new Resultado(false, erro);
    }

}
