/*
 * Holds one named setting as a key string and a value string, both starting empty.
 */
namespace Horizon.Domain.Entities
{
    public class ConfiguracaoApp
    {
        public int Id { get; set; }
        public string Chave { get; set; } = string.Empty;
        public string Valor { get; set; } = string.Empty;
    }
}
