// Charts of FluxoCaixaDashboardPage, drawn with Chart.js (lib/chart.js), one per canvas id.
window.fluxoCaixaCharts = (function () {
    const charts = {};
    const palette = ["#42A5F5", "#66BB6A", "#FFA726", "#EF5350", "#AB47BC", "#26C6DA", "#FFCA28", "#8D6E63", "#78909C", "#EC407A"];

    // colour/negativeColour colour each bar by the sign of its value; without them each slice gets a palette colour.
    function render(canvasId, type, labels, values, colour, negativeColour, horizontal) {
        destroy(canvasId);
        const canvas = document.getElementById(canvasId);
        if (!canvas) return;
        const colours = colour
            ? values.map(v => (v < 0 ? negativeColour || colour : colour))
            : values.map((_, i) => palette[i % palette.length]);
        charts[canvasId] = new Chart(canvas, {
            type: type,
            data: { labels: labels, datasets: [{ data: values, backgroundColor: colours }] },
            options: {
                responsive: true,
                maintainAspectRatio: false,
                indexAxis: horizontal ? "y" : "x",
                plugins: { legend: { display: type !== "bar" } }
            }
        });
    }

    function destroy(canvasId) {
        if (charts[canvasId]) {
            charts[canvasId].destroy();
            delete charts[canvasId];
        }
    }

    return { render: render, destroy: destroy };
})();
